/*
 * Displays a countdown as a pie chart and a seconds label for whatever process sets progress.
 * RunTimer shows the timer for a given total time, and callers advance progress from 0 to 1.
 * Update redraws while the timer is active, until DismissTimer hides it. The single instance is
 * reachable through the static instance once Start has run.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MiteTix
{
    public class WaitTimer : MonoBehaviour
    {
        [SerializeField]
        [Range(0,1)]
        private float _progress;

        private static WaitTimer _instance;
        private bool _isActive;

        //Transformy obiektów pie chart oraz progress bar - wyszarzone tło
        private Transform _pieChartTransform;
        private Transform _progressTransform;

        //pole tekstowe pie timert
        private Text _pieTimerText;

        //obrazek przedstawiajacy koło podzielone na kawałki wypełnione na tzw. szaro
        private Image _pieChartImage;

        //Czas całkowity
        private float _maxTime;

        public static WaitTimer instance
        {
            get { return _instance; }
        }

        public float progress
        {
            get { return _progress; }
            set { _progress = value; }
        }

        public Vector3 position
        {
            set { transform.position = value; }
        }

        public void RunTimer(float maxTime)
        {
            _maxTime = maxTime;
            _progress = 0;
            _isActive = true;

            UpdateProgress();

            _progressTransform.gameObject.SetActive(true);
        }

        public void DismissTimer()
        {
            _isActive = false;

            _progressTransform.gameObject.SetActive(false);
        }


        // Use this for initialization
        private void Start()
        {
            // The static instance is set in Start, not Awake, so it reads null during other
            // components' Awake.
            _instance = this;
            _isActive = true;

            _maxTime = 0;
            _progress = 0;

            // These child paths must exist under the timer, because the results are used directly
            // below.
            _progressTransform = transform.Find("Progress");
            _pieChartTransform = transform.Find("Progress/PieChart");

            _pieTimerText = transform.Find("Progress/PieTime").GetComponent<Text>();
            _pieChartImage = _pieChartTransform.GetComponent<Image>();


            //progress
            UpdateProgress();

            _progressTransform.gameObject.SetActive(false);
        }

        // Update is called once per frame
        private void Update()
        {
            if (!_isActive)
                return;

            UpdateProgress();
        }

        private void UpdateProgress()
        {
            // Shows the remaining seconds. Example: with a total of 5 and progress 0.3, the label
            // reads 3.5s and the pie fill is 0.3.
            _pieTimerText.text = (_maxTime - (_maxTime * _progress)).ToString("0.0") + "s";
            _pieChartImage.fillAmount = _progress;
        }
    }
}
