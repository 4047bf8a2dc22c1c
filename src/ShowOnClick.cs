/*
 * Activates _target 0.2 s after the mouse is released over this object's collider, unless the
 * pointer is over UI. Invoke finds ShowTarget by its name.
 */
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

        Invoke("ShowTarget", 0.2f);
    }
    #endregion

    #region Private
    private void ShowTarget()
    {
        _target.SetActive(true);
    }
    #endregion

}
