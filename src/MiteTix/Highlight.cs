/*
 * Recolours a renderer's emission while the mouse hovers over the object or while it is marked as
 * a ghost. Awake caches the renderer, the configured highlight and ghost colours and the starting
 * emission colour. Mouse events and the isGhost setter update two flags, and RefreshColor turns
 * them into one emission colour.
 */
using UnityEngine;

namespace MiteTix
{
	public class Highlight : MonoBehaviour
	{
		[SerializeField]
		private Collider 		_collider;
		[SerializeField]
		private GameObject 		_meshGameObject;

		private Color 			_highlightColor;
		private Color			_originalColor;
		private Color			_originalEmissionColor;
		private Color			_ghostColor;
		private Renderer		_renderer;
		private bool			_isGhost;
		public bool 			isGhost 									
		{ 
			get 
			{ 
				return _isGhost; 
			} 
			set 
			{
				// Only a real change repaints, so setting the same value again does nothing.
				if(_isGhost != value)
				{
					_isGhost = value;
					RefreshColor();
				}
			} 
		}		

		private bool 			_isHighlight;

		// Use this for initialization
		void Awake()
		{
			if(_collider == null)
			{
				_collider = GetComponent<Collider>();
			}
			_renderer = _meshGameObject == null ? GetComponent<Renderer>() : _meshGameObject.GetComponent<Renderer>();
            if(_renderer == null)
            {
                Debug.LogError("[Highlight]" + name + " Nie ma MeshRender!");
            }
			_highlightColor = Config.instance.highlightColor;
			_ghostColor = Config.instance.ghostColor;
			_originalColor = _renderer.material.color;
			_originalEmissionColor = _renderer.material.GetColor("_EmissionColor");
			_renderer.material.EnableKeyword("_EMISSION");
        }

        void OnMouseEnter()
        {
			_isHighlight = true;
			RefreshColor();
        }

        void OnMouseExit()
        {
			_isHighlight = false;
			RefreshColor();
        }

		/// <summary>
		/// Clears the hover state when disabled, so the object does not come back lit if the mouse
		/// left while it was inactive.
		/// </summary>
		void OnDisable()
		{
			_isHighlight = false;
			RefreshColor();	
		}

		/// <summary>
		/// Hover wins over ghost, and ghost wins over the plain state, which restores the emission
		/// colour captured in Awake.
		/// </summary>
		private void RefreshColor()
		{
            if (_isHighlight)
            {
                _renderer.material.SetColor("_EmissionColor", _highlightColor);
                return;
            }
            else if (_isGhost)
			{
				_renderer.material.SetColor("_EmissionColor", _ghostColor);
                return;
            }
			else
			{
                _renderer.material.SetColor("_EmissionColor", _originalEmissionColor);
                return;
			}
		}
	}
}
