/*
 * Scene navigation buttons and a result screen for the menu scenes. Each UIClick method except
 * UIClickExit shows the loader overlay, then loads a scene by name, while UIClickExit quits the
 * application. On Start the overlay is hidden again and the pass/fail widgets are set from the
 * static ApplicationModel, so that model must be filled before this scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace MiteTix
{
	public class MenuController : MonoBehaviour
	{
		#region SerializeField members
        [SerializeField] private GameObject _screenLoader;
        [SerializeField] private GameObject _fakeFieldA;
        [SerializeField] private GameObject _fakeFieldA2;
        [SerializeField] private GameObject _fakeFieldB;
        [SerializeField] private GameObject _fakeFieldB2;
        [SerializeField] private Text _fakeScorePass;
        [SerializeField] private Text _fakeScoreFail;
        [SerializeField] private GameObject _fakeIconPass;
        [SerializeField] private GameObject _fakeIconFail;
		#endregion

		#region Public Methods
        /// <summary>
        /// The loader is switched on before the load so it covers the screen until the new scene
        /// replaces this one; the name string must match a scene in the build.
        /// </summary>
        public void UIClickRunSimMRI()
        {
            _screenLoader.SetActive(true);
            SceneManager.LoadScene("Sim MRI Main");
        }

        public void UIClickBack()
        {
            _screenLoader.SetActive(true);
            SceneManager.LoadScene("Intro");
        }

        public void UIClickRewards()
        {
            _screenLoader.SetActive(true);
            SceneManager.LoadScene("Rewards");
        }

        public void UIClickMenu()
        {
            _screenLoader.SetActive(true);
            SceneManager.LoadScene("Menu");
        }

        public void UIClickRanking_1()
        {
            _screenLoader.SetActive(true);
            SceneManager.LoadScene("Ranking_1");
        }

        public void UIClickRanking_2()
        {
            _screenLoader.SetActive(true);
            SceneManager.LoadScene("Ranking_2");
        }

        public void UIClickRanking_3()
        {
            _screenLoader.SetActive(true);
            SceneManager.LoadScene("Ranking_3");
        }

        public void UIClickExit()
        {
            Application.Quit();
        }
		#endregion

		#region MonoBehaviour callbacks
        private void Start()
        {
            _screenLoader.SetActive(false);

            // A and A2 show while isEndOfRepair is false, B and B2 once it is true, so exactly one
            // pair is active.
            _fakeFieldA.SetActive(!ApplicationModel.isEndOfRepair);
            _fakeFieldA2.SetActive(!ApplicationModel.isEndOfRepair);
            _fakeFieldB.SetActive(ApplicationModel.isEndOfRepair);
            _fakeFieldB2.SetActive(ApplicationModel.isEndOfRepair);

            _fakeScorePass.text = ApplicationModel.score.ToString();
            _fakeScoreFail.text = ApplicationModel.score.ToString();
            // The threshold is inclusive: a score of 10 shows the pass icon and 9 shows the fail
            // icon, while both texts get the same number.
            _fakeIconPass.SetActive(ApplicationModel.score >= 10);
            _fakeIconFail.SetActive(ApplicationModel.score < 10);
        }

		#endregion

	}

}
