using UnityEngine;

namespace MiteTix
{
    /// <summary>
    /// Ten skrypt jest dołączany na odrębny obiekt, będzie on aktywowany na zewnątrz skryptu i mówiący o tym ze jest aktywny do interakcji.
    /// </summary>
    public class SimPartCollider : MonoBehaviour
    {
        #region ubeh_methods

        /// <summary>
        /// Ustawia obiekt jako dostępny (ustawia collider)
        /// </summary>
        /// <param name="active"></param>
        public void SetActiveCollider(bool active)
        {
            // A part may use a 3D collider, a 2D collider or both, and each present one is
            // toggled.
            Collider collider = GetComponent<Collider>();
            Collider2D collider2D = GetComponent<Collider2D>();

            if (collider)
            {
                collider.enabled = active;
            }

            if (collider2D) 
            {
                collider2D.enabled = active;
            }
        }

        #endregion

        #region ubeh_events

        /// <summary>
        /// A null part is posted if no SimPart exists above this object, so listeners must handle
        /// that case.
        /// </summary>
        private void OnMouseEnter() 
        { 
            // Zakładamy ze ten kontroler to dziecko obiektu nadrzędnego bazującego na SimPart
            SimPart part = GetComponentInParent<SimPart>();

            SimPartColliderMessage message = new SimPartColliderMessage(part, SimPartColliderMessage.SimPartColliderAction.Enter);
            Services.messageBus.Post(message);
        }

        void OnMouseExit() 
        {
            // Zakładamy ze ten kontroler to dziecko obiektu nadrzędnego bazującego na SimPart
            SimPart part = GetComponentInParent<SimPart>();

            SimPartColliderMessage message = new SimPartColliderMessage(part, SimPartColliderMessage.SimPartColliderAction.Exit);
            Services.messageBus.Post(message);
        }

        #endregion
    }

    /// <summary>
    /// A hover event for a part, posted on mouse enter and exit of its collider.
    /// </summary>
    public class SimPartColliderMessage
    {
        #region enums

        public enum SimPartColliderAction { Enter, Exit }

        #endregion

        #region public

        public SimPartColliderMessage(SimPart part, SimPartColliderAction action)
        {
            this.part = part;
            this.action = action;
        }

        public SimPartColliderAction action { get; private set; }
        public SimPart part { get; private set; }

        #endregion
    }
}
