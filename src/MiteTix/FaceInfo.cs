/*
 * Shows a text tip for three seconds at the screen position of a world point. ShowMessage sets the
 * text, the position and an expiry time, and Update turns the panel on before that time and off
 * after it. Start must have found the panel and the text before ShowMessage is called.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MiteTix
{
    public class FaceInfo : MonoBehaviour
    {
        private static FaceInfo _instance;
        private Text _text;
        private Transform _panel;
        private float _limitTime;

        public static FaceInfo instance
        {
            get { return _instance; }
        }

        public void ShowMessage(Vector3 origin, string text)
        {
            Vector3 pos = Camera.main.WorldToScreenPoint(origin);
            _panel.transform.position = pos;
            _text.text = text;
            // For example, a call at time 10 keeps the panel shown until the first frame after
            // time 13.
            _limitTime = Time.time + 3.0f;
        }

        void Awake()
        {
            _instance = this;
        }

        // Use this for initialization
        void Start()
        {
            _panel = transform.Find("FaceTipPanel");
            _text = transform.Find("FaceTipPanel/VFitter/TextWrapper/Text").GetComponent<Text>();
            _limitTime = Time.time;
        }

        // Update is called once per frame
        void Update()
        {
            if (_limitTime > Time.time && !_panel.gameObject.activeSelf) {
                _panel.gameObject.SetActive(true);
            } else if (_panel.gameObject.activeSelf && _limitTime < Time.time) {
                _panel.gameObject.SetActive(false);
            }
        }
    }
}
