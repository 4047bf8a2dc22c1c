using UnityEngine;
using UnityEngine.EventSystems;

public class ShowOnClick : MonoBehaviour
{
    #region SerializeField members
    [SerializeField] private GameObject _target;
    #endregion

    #region MonoBehaviour
    private void OnMouseUp()
    {
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        Invoke("Showtarget", 0.2f);
    }
    #endregion

    #region Private
    private void Showtarget()
    {
        _target.SetActive(true);
    }
    #endregion

}
