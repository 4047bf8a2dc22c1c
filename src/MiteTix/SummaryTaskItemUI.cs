/*
 * Holds inspector-assigned references to the widgets of one summary row and exposes them
 * read-only. SummaryTaskControllerUI fills the texts and chooses which of the done, undone and
 * stop icons is active. The number text is shown only on task rows.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MiteTix
{

    public class SummaryTaskItemUI : MonoBehaviour
    {
        [SerializeField]
        private Text _subjectText;
        [SerializeField]
        private Text _infoText;
        [SerializeField]
        private GameObject _iconProgressDone;
        [SerializeField]
        private GameObject _iconProgressUndone;
        [SerializeField]
        private GameObject _iconProgressStop;
        [SerializeField]
        private Text _iconProgressText;

        public Text subjectText { get { return _subjectText; } }
        public Text infoText { get { return _infoText; } }
        public GameObject iconProgressDone { get { return _iconProgressDone;  } }
        public GameObject iconProgressUndone { get { return _iconProgressUndone; } }
        public GameObject iconProgressStop { get { return _iconProgressStop; } }
        public Text iconProgressText { get { return _iconProgressText; } }
    }
}
