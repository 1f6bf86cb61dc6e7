/*
 * Drives one on-screen guide pointer, shown as an arrow or a finger, that points at either a UI
 * element or a world object. The first instance to wake becomes the static _instance, and the
 * public static methods act through it. UI targets are followed directly: LateUpdate places the
 * arrow each frame from the element's position, its collider extents and the stored offsets. World
 * targets get a proxy object at the given position, which an SVUIFollowTarget component tracks
 * instead. Each attach first calls reset, which destroys any earlier proxy, so only one target is
 * active at a time.
 */
using UnityEngine;

public class BouncyArrow : MonoBehaviour
    {
        public enum ArrowDirection { Down, Up, Left, Right }
        protected const int kZDepth = -750;
        /// <summary>
        /// The single shared instance. It is set by the first Awake and cleared in OnDestroy; the
        /// static methods read it.
        /// </summary>
        protected static BouncyArrow _instance;
        /// <summary>
        /// The object the arrow points at. For UI targets this is the element itself; for world
        /// targets it is a proxy that this class creates and that reset destroys.
        /// </summary>
        protected GameObject _target;
        protected ArrowDirection _dir;
        public float _uiOffsetY = 0, _uiOffsetX = 0;
		public ParticleSystem	particles;
		/// <summary>
		/// The object passed to the last attach, which DetachArrow, PlayParticles and SetOffset
		/// compare against. For world attachments this is the original object, not the proxy held
		/// in _target.
		/// </summary>
		private GameObject _lastAttach;
		public Animation animation;
		public GameObject Lead_Arrow;
		public GameObject Lead_Finger;
		public ArrowType _arrowTye;
		private bool isTweenArrow = false;
		/// <summary>
		/// Objects on a UI layer are tracked directly. Anything else gets a world proxy at its
		/// current position, and its collider is passed along so the shape of a box collider can be
		/// copied. A null obj attaches nothing but still switches the visible lead to arrowType.
		/// </summary>
		private void Attach(GameObject obj, ArrowDirection dir, float uiOffsetY, float uiOffsetX, int arrowType)
        {
			if (obj != null)
            {
				if (isOnUILayer(obj))
                {
					AttachToUI(obj, obj.GetComponent<Collider>(), dir, uiOffsetY, uiOffsetX, arrowType);
                }
                else
                {
					AttachToWorld(obj, obj.transform.position, obj.GetComponent<Collider>(), dir, uiOffsetY, uiOffsetX, arrowType);
                }
            }
			SetLeadType((ArrowType)arrowType);
        }

        public static void AttachArrow(GameObject obj, ArrowDirection dir = ArrowDirection.Down, float uiOffsetY = 0f, float uiOffsetX = 0f, int arrowType = 0)
        {
			if (_instance != null)
            {
				_instance.Attach(obj, dir, uiOffsetY, uiOffsetX, arrowType);
			}
        }

        public static void AttachArrowToUI(string uiElementName, ArrowDirection dir = ArrowDirection.Down, float uiOffsetY = 0f, float uiOffsetX = 0f)
        {
			// Looks the element up by name through HUD and leaves arrowType at its default of 0.
			BouncyArrow.AttachArrow(HUD.getHUDElementByName(uiElementName), dir, uiOffsetY, uiOffsetX);
		}

        public static void AttachArrowToWorld(GameObject obj, Vector3 pos, ArrowDirection dir = ArrowDirection.Down, float uiOffsetY = 0f, float uiOffsetX = 0f, int arrowType = 0)
        {
			if (_instance != null)
			{
				// No collider is passed, so the proxy never gets a copied BoxCollider. SetLeadType
				// is not called, so the visible lead stays as it was. obj must be non-null,
				// because its components and scale are read.
				_instance.AttachToWorld(obj, pos, null, dir, uiOffsetY, uiOffsetX, arrowType);
            }
        }

        /// <summary>
        /// SVUIFollowTarget stays disabled for UI targets; LateUpdate does the positioning once the
        /// arrow is active.
        /// </summary>
        private void AttachToUI(GameObject uiElement, Collider collider, ArrowDirection dir, float uiOffsetY, float uiOffsetX, int leadType)
        {
            // The element's collider is switched on so that its bounds can feed getColliderOffset.
            if (collider != null)
            {
                collider.enabled = true;
            }
            // reset has to run before _target is replaced, because it destroys the old target only
            // when that target was a world proxy.
            reset();
            _target = uiElement;
            _dir = dir;
            _uiOffsetY = uiOffsetY;
            _uiOffsetX = uiOffsetX;
            gameObject.SetActive(true);
			_lastAttach = uiElement;
			_arrowTye = (ArrowType)leadType;
			// Puts the arrow onto the element's layer so that it renders alongside the element.
			NGUITools.SetLayer(gameObject, uiElement.layer);
            
        }

        private void AttachToWorld(GameObject obj, Vector3 pos, Collider collider, ArrowDirection dir, float uiOffsetY, float uiOffsetX, int arrowType)
        {
			// A BouncyArrowOffset on obj adds to the caller's offsets. For example, uiOffsetY 10
			// with OffsetY 5 gives 15.
			if (obj.GetComponent<BouncyArrowOffset>() != null)
			{
				uiOffsetX += obj.GetComponent<BouncyArrowOffset>().OffsetX;
				uiOffsetY += obj.GetComponent<BouncyArrowOffset>().OffsetY;
			}
            reset();
            // The target becomes a new object created at pos that copies obj's scale; obj itself
            // is kept only in _lastAttach.
            _target = SVEntitiesManager.CreateGameObject(pos);
			_target.transform.localScale = obj.transform.localScale;
            _dir = dir;
            _uiOffsetY = uiOffsetY;
            _uiOffsetX = uiOffsetX;
            // Copies the size and centre of a box collider onto the proxy, so the proxy has the
            // same box shape as the original object.
            if (collider != null && collider is BoxCollider)
            {
				BoxCollider collider1 = SVPhysicsHelper.AddCollider<BoxCollider>(_target, true);

                collider1.size = (collider as BoxCollider).size;
                collider1.center = (collider as BoxCollider).center;
            }
            // SVUIFollowTarget does the positioning every frame here, with a one-unit upward
            // offset and uiOffsetY as its UI offset. uiOffsetX is stored but is not handed to it.
            SVUIFollowTarget followTarget = gameObject.GetComponent<SVUIFollowTarget>();
            followTarget.enabled = true;
            followTarget.Offset = new Vector3(0, 1, 0);
            followTarget.UIOffset = uiOffsetY;
            followTarget.Target = _target.transform;
            followTarget.DepthSortZ = 0.9f;
            // Rotation is set once here, because LateUpdate re-applies it only for UI targets.
            transform.eulerAngles = getRotation();
            gameObject.SetActive(true);
            _lastAttach = obj;
			_arrowTye = (ArrowType)arrowType;
        }

        private void Awake()
        {
            // Only the first instance registers. It starts hidden with a disabled follow component
            // and subscribes to visit-mode changes, which OnDestroy unsubscribes.
            if (_instance == null)
            {
                gameObject.SetActive(false);
                gameObject.AddComponent<SVUIFollowTarget>().enabled = false;
                _instance = this;
				SVGameManager.VisitModeChanging += OnVisitModeChanging;
            }
        }

        public static void DetachArrow(GameObject obj)
        {
			// Removes the arrow only when obj is the object last attached. For world attachments
			// that is the original object, not the proxy.
			if (_instance != null && _instance._lastAttach == obj)
            {
				_instance.Remove();
            }
        }

        /// <summary>
        /// Moves the arrow to the edge of the target's collider by passing the bounds extents,
        /// which are half the size, through getPositionOffset. A target with no collider gives
        /// zero.
        /// </summary>
        private Vector3 getColliderOffset()
        {
            Vector3 offset = Vector3.zero;
            if (_target.GetComponent<Collider>() != null)
            {
                offset = getPositionOffset(_target.GetComponent<Collider>().bounds.extents);
            }
            return offset;
        }

        private Vector3 getPositionOffset(Vector3 extents)
        {
            Vector3 offset = Vector3.zero;
			// For type value 0 the offset lies on one axis on the side the arrow comes from. For
			// example, extents (2,3,0) give (0,3,0) for Down, (0,-3,0) for Up, (2,0,0) for Left
			// and (-2,0,0) for Right.
			if ((int)_arrowTye == 0)
			{
				switch (_dir)
				{
					case ArrowDirection.Down:
						offset.y = extents.y;
						break;
					case ArrowDirection.Up:
						offset.y = -extents.y;
						break;
					case ArrowDirection.Left:
						offset.x = extents.x;
						break;
					case ArrowDirection.Right:
						offset.x = -extents.x;
						break;
				}
			}
			
			// The Finger type handles only Left, and it takes both axes, so extents (2,3,0) give
			// (2,3,0). Other directions give zero.
			if (_arrowTye == ArrowType.Finger)
			{
				switch (_dir)
				{
					case ArrowDirection.Left:
						offset.x = extents.x;
						offset.y = extents.y;
						break;
				}
			}
            return offset;
        }

        /// <summary>
        /// Z angles measured from Down at 0: Up is 180, Left is 270 and Right is 90.
        /// </summary>
        private Vector3 getRotation()
        {
            switch (_dir)
            {
                case ArrowDirection.Down:
                    return new Vector3(0f, 0f, 0f);
                case ArrowDirection.Up:
                    return new Vector3(0f, 0f, 180f);
                case ArrowDirection.Left:
                    return new Vector3(0f, 0f, 270f);
                case ArrowDirection.Right:
                    return new Vector3(0f, 0f, 90f);
                default:
                    return Vector3.zero;
            }
        }

        public static bool IsAttached()
        {
            // Uses activeSelf, so an arrow hidden by visit mode counts as not attached.
            return _instance != null && _instance.gameObject.activeSelf;
        }

        private bool isOnUILayer(GameObject obj)
        {
            if (obj == null)
            {
                return false;
            }
            return obj.layer == LayerMask.NameToLayer("UI") || obj.layer == LayerMask.NameToLayer("MarketHud");
        }

        /// <summary>
        /// Positions only UI targets, because world targets are moved by SVUIFollowTarget. For
        /// example, a Down target at the origin with collider extents y 0.2 and uiOffsetY 0.05 puts
        /// the arrow at y 0.25. Local z is then reduced by 200 after the world position is set.
        /// </summary>
        private void LateUpdate()
        {
            if (isOnUILayer(_target))
            {
                transform.position = _target.transform.position + getColliderOffset() + getPositionOffset(new Vector3(_uiOffsetX, _uiOffsetY, 0f));
                transform.eulerAngles = getRotation();
                Vector3 pos2 = transform.localPosition;
                pos2.z -= 200f;

                transform.localPosition = pos2;
            }
        }

        private void OnDestroy()
        {
            _instance = null;
			SVGameManager.VisitModeChanging -= OnVisitModeChanging;
        }

		/// <summary>
		/// Entering visit mode hides the arrow without calling reset, so _target and _lastAttach
		/// survive. Nothing here shows the arrow again.
		/// </summary>
		private void OnVisitModeChanging(bool visitMode)
		{
			if (visitMode)
			{
				gameObject.SetActive(false);
			}
		}

		public static void PlayParticles (GameObject obj)
		{
			// Plays particles only for the object last attached.
			if (_instance != null && obj == _instance._lastAttach)
				_instance.particles.Play();
		}

        private void Remove()
        {
            reset();
            gameObject.SetActive(false);
        }

        public static void RemoveArrow()
        {
			if (_instance != null)
			{
				_instance.Remove();
			}
        }

        /// <summary>
        /// Restores the neutral state before each attach and on removal. It disables following,
        /// destroys any world proxy, re-enables child UIWidgets on active objects and sets scale
        /// back to 1, which also undoes the zero scale that the tweens start from.
        /// </summary>
        private void reset()
        {
            gameObject.GetComponent<SVUIFollowTarget>().enabled = false;
            if (!isOnUILayer(_target))
            {
                Destroy(_target);
                _target = null;
            }
            foreach (UIWidget iconSprite in gameObject.GetComponentsInChildren<UIWidget>())
            {
                iconSprite.enabled = true;
            }
            transform.localScale = new Vector3(1f, 1f, 1f);
        }

        /// <summary>
        /// Changes only the follow component's offset, so it affects world attachments; UI
        /// attachments are placed by LateUpdate and ignore it.
        /// </summary>
        public static void SetOffset(GameObject obj, Vector3 offset)
        {
			if (_instance != null && obj == _instance._lastAttach)
            {
                SVUIFollowTarget gameObject = _instance.gameObject.GetComponent<SVUIFollowTarget>();
                gameObject.Offset = offset;
                gameObject.Target = gameObject.Target;
            }
        }

        public static BouncyArrow Instance
        {
            get
            {
                return _instance;
            }
        }

		/// <summary>
		/// Animates from the current position to the spot where LateUpdate would place the arrow on
		/// a UI target. The component is disabled first so LateUpdate cannot override the tween,
		/// and OnCollectAnimationComplete turns it back on. If _target is not on a UI layer, offset
		/// stays zero and the arrow heads to x 0, y 0 at its own z.
		/// </summary>
		public static void TweenArrowtoUI ()
		{
			if ((int)Instance._arrowTye == 0)
			{
				_instance.enabled = false;
				Vector3 offset = Vector3.zero;
				if (_instance.isOnUILayer(_instance._target))
				{
					offset = _instance._target.transform.position + _instance.getColliderOffset() + _instance.getPositionOffset(new Vector3(_instance._uiOffsetX, _instance._uiOffsetY, 0f));
					_instance.transform.eulerAngles = _instance.getRotation();
				}
				Holoville.HOTween.Sequence sequence = new Holoville.HOTween.Sequence (new Holoville.HOTween.SequenceParms ().OnComplete (OnCollectAnimationComplete));
				Vector3 pos = _instance.transform.position;
				Vector3 targetPos = new Vector3 (offset.x, pos.y, pos.z);

				Vector3 targetPos2 = new Vector3 (pos.x, offset.y, pos.z);
				float t = 0.25f;
				Vector3[] vector3Array = new Vector3[2];
				vector3Array [0] = Vector3.Lerp (targetPos, targetPos2, t);
		
				offset.z = pos.z;
				vector3Array [1] = offset;
				// Scale snaps to zero and springs back to its earlier size over 0.5 s, and then
				// the 1 s move follows.
				Vector3 sourceScale = _instance.transform.localScale;
				_instance.transform.localScale = Vector3.zero;
				sequence.Append (Holoville.HOTween.HOTween.To (_instance.transform, 0.5f, new Holoville.HOTween.TweenParms ().Prop ("localScale", sourceScale).Ease (Holoville.HOTween.EaseType.EaseInOutElastic)));
				sequence.Append (Holoville.HOTween.HOTween.To (_instance.transform, 1f, new Holoville.HOTween.TweenParms ().Prop ("position", (object)offset).Ease (Holoville.HOTween.EaseType.EaseInExpo)));
				sequence.Play ();
			}
			// The Finger type skips the scale pop and moves in a straight line over 1 s.
			if (Instance._arrowTye == ArrowType.Finger) 
			{
				_instance.enabled = false;
				Vector3 offset = Vector3.zero;
				if (_instance.isOnUILayer(_instance._target))
				{
					offset = _instance._target.transform.position + _instance.getColliderOffset() + _instance.getPositionOffset(new Vector3(_instance._uiOffsetX, _instance._uiOffsetY, 0f));
					_instance.transform.eulerAngles = _instance.getRotation();
				}
				Holoville.HOTween.Sequence sequence = new Holoville.HOTween.Sequence (new Holoville.HOTween.SequenceParms ().OnComplete (OnCollectAnimationComplete));
				Vector3 pos = _instance.transform.position;
				
				offset.z = pos.z;
				sequence.Append (Holoville.HOTween.HOTween.To (_instance.transform, 1f, new Holoville.HOTween.TweenParms ().Prop ("position", (object)offset).Ease (Holoville.HOTween.EaseType.Linear)));

				sequence.Play ();
			}

		}

		/// <summary>
		/// Uses the same scale pop and move as the type-0 branch of TweenArrowtoUI, for any arrow
		/// type.
		/// </summary>
		public static void TweenArrowtoWorld()
		{
			_instance.enabled = false;
			Vector3 offset = Vector3.zero;
			if (_instance.isOnUILayer(_instance._target))
			{
				offset = _instance._target.transform.position + _instance.getColliderOffset() + _instance.getPositionOffset(new Vector3(_instance._uiOffsetX, _instance._uiOffsetY, 0f));
				_instance.transform.eulerAngles = _instance.getRotation();
			}
			Holoville.HOTween.Sequence sequence = new Holoville.HOTween.Sequence (new Holoville.HOTween.SequenceParms ().OnComplete (OnCollectAnimationComplete));


			offset.z = _instance.transform.position.z;
			Vector3 sourceScale = _instance.transform.localScale;
			_instance.transform.localScale = Vector3.zero;
			sequence.Append (Holoville.HOTween.HOTween.To (_instance.transform, 0.5f, new Holoville.HOTween.TweenParms ().Prop ("localScale", sourceScale).Ease (Holoville.HOTween.EaseType.EaseInOutElastic)));
			sequence.Append (Holoville.HOTween.HOTween.To (_instance.transform, 1f, new Holoville.HOTween.TweenParms ().Prop ("position", (object)offset).Ease (Holoville.HOTween.EaseType.EaseInExpo)));
			sequence.Play ();
		}

		/// <summary>
		/// Sets the start point that the tween methods animate from. Otherwise, pos is taken as a
		/// world point in the main camera, converted through viewport coordinates into the UI
		/// camera's world space at the arrow's current z, and the Animation is stopped until a
		/// tween completes.
		/// </summary>
		public static void InitArrowtoUI(Vector3 pos)
		{

			if (FTUEManager.IsOnRails () && SuperMarket.Instance != null) 
			{
				_instance.transform.position = pos;
			}
			else
			{
				Vector3 screen_pos = Camera.main.WorldToViewportPoint (pos);
				screen_pos = UICamera.currentCamera.ViewportToWorldPoint (screen_pos);
				screen_pos.z = _instance.transform.position.z;
				_instance.transform.position = screen_pos;

				_instance.animation.Stop ();
			}
		}


		/// <summary>
		/// Called at the end of each tween sequence. It lets LateUpdate run again and restarts the
		/// Animation.
		/// </summary>
		private static void OnCollectAnimationComplete()
		{
			_instance.enabled = true;
			_instance.animation.Play ();
		}

		private void SetLeadType(ArrowType type)
		{
			// Values other than Arrow and Finger leave both lead objects as they are.
			if (type == ArrowType.Arrow) 
			{
				Lead_Arrow.SetActive(true);
				Lead_Finger.SetActive(false);
			} 
			else if (type == ArrowType.Finger) 
			{
				Lead_Arrow.SetActive(false);
				Lead_Finger.SetActive(true);
			}
			return;
		}
	}
