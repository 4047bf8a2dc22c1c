/*
 * Provides a part model whose own facts never change: it always exists, never has an unlink
 * pending, and always reports the state "Static". Its job is to mirror the owning part's access
 * state, disabling child colliders while that state is Lock and enabling them otherwise. Link
 * applies a given state, Unlink applies Unlock, and UpdateAccessState copies the part's state
 * again.
 */
using UnityEngine;

namespace MiteTix
{
    /// <summary>
    /// Najprostszy model, nie wspiera magazynu ani Arduino.
    /// Pozwala na attachowanie i detachowanie różnych elementów maszyny.
    /// </summary>
    public class SimpleStaticModel : MonoBehaviour, ISimModel
    {
        private SimPart.AccessState _accessState;
        private SimPart _part;

        public SimPart.FlowModel flowModel { get { return SimPart.FlowModel.Static; } }
        public SimPart.AccessState accessState { get { return _accessState; } }
        public string modelState { get { return "Static"; } }

        #region ISimModel

        public bool IsExists()
        {
            return true;
        }

        public bool IsUnlinkAction()
        {
            return false;
        }

        GameObject ISimModel.gameObject { get { return base.gameObject; } }
        public SimPart part { get { return _part; } }

        public void UpdateAccessState()
        {
            // Does nothing until Start has found the parent part.
            if ( _part == null ) { return; }

            _accessState = _part.accessState;
            UpdateView();
        }

        public void Assembly()
        {
            Debug.LogError("Unimplemented!");
        }

        public void Link(SimPart.AccessState state)
        {
            _accessState = state;
            UpdateView();
        }

        public void Unlink()
        {
            _accessState = SimPart.AccessState.Unlock;
            UpdateView();
        }

        #endregion

        #region ubeh_events

        private void Start()
        {
            _part = GetComponentInParent<SimPart>();
            if (_part == null)
            {
                Debug.LogError("Ten <Model> do poprawnego działania wymaga nadrzędnego elemenu <Part>!");
                return;
            }

            // Reads the part's state at this moment; an untouched part holds Lock, so the
            // colliders start disabled.
            _accessState = _part.accessState;
            UpdateView();
        }

        #endregion

        #region ubeh_methods

        private void UpdateView()
		{
			// Colliders on inactive child GameObjects are not returned here, so they keep their
			// current setting.
			var colliders = GetComponentsInChildren<Collider>();
			if(_accessState == SimPart.AccessState.Lock)
			{
				foreach(var item in colliders)
				{
					item.enabled = false;
				}
			}
			else
			{
				foreach(var item in colliders)
				{
					item.enabled = true;
				}
			}
		}

        #endregion
    }
}
