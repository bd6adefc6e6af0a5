/*
 * Gathers the TCGameRole components on its object, links each one back to this item, and relays
 * game phase notifications to every role first and then to inspector UnityEvents. The relayed
 * notifications are game start, simulation start, the start and end of the end of simulation,
 * animator clip changes, and collisions that happen during simulation. Start fills missing
 * references from the object's components and registers with the GamePlayManager singleton. If
 * that manager has already started, Start also runs OnGameStart straight away. CheckIfActive
 * reports whether the item still counts as in play and moving, and it permanently deactivates the
 * item once it leaves the destroy area bounds.
 */
using UnityEngine;
using UnityEngine.Events;
using com.lantavik.tools.animation;
using Sirenix.OdinInspector;
using GamePlayManager = com.lantavik.travelchef.GamePlayManager;

namespace com.lantavik.travelchef
{
    public class TCGameItem : MonoBehaviour
    {
        [TabGroup("Events")]
        public UnityEvent onStart;

        [TabGroup("Events")]
        public UnityEvent onGameStart;

        [TabGroup("Events")]
        public UnityEvent onGamePlaySimulation;

        [TabGroup("Events")]
        public UnityEvent onGameEndSimulationStart;

        [TabGroup("Events")]
        public UnityEvent onGameEndSimulation;

        [TabGroup("Events")]
        public UnityEvent onDrawLineCollisionEvent;

        [TabGroup("OptRefs")]
        public Transform centerOfMassTransform;

        [TabGroup("OptRefs")]
        public AnimatorTools animatorTools;

        [TabGroup("OptRefs")]
        public SpriteRenderer sprite;

        /// <summary>
        /// Filled in Awake from the TCGameRole components on this object only, so the array exists
        /// before Start runs; it is not refreshed if roles are added later.
        /// </summary>
        [TabGroup("DNS-RolesRefs")]
        public TCGameRole[] roles;

        /// <summary>
        /// These typed role fields are assigned in Start by roleType; if two roles share a type,
        /// the later one in the array wins.
        /// </summary>
        [TabGroup("DNS-RolesRefs")]
        public TCGameRoleFood roleFood;

        [TabGroup("DNS-RolesRefs")]
        public TCGameRoleConsumer roleConsumer;

        [TabGroup("DNS-RolesRefs")]
        public TCGameRoleProducer roleProducer;

        [TabGroup("DNS-RolesRefs")]
        public TCGameRoleScenery roleScenery;

        [TabGroup("DoNotSet")]
        public GamePlayManager gameplayManager;

        [TabGroup("DoNotSet")]
        public Collider2D[] colliders;

        [TabGroup("DoNotSet")]
        public Rigidbody2D rigidbody2D;

        [TabGroup("Debug")]
        public bool debugMode = false;

        /// <summary>
        /// started is only ever set, never cleared here; inSimulation is true between
        /// OnGamePlaySimulation and OnGameEndSimulationStart; active starts true and only
        /// MakeInactive clears it.
        /// </summary>
        private bool started = false;
        private bool inSimulation = false;
        private bool active = true;

        /// <summary>
        /// In edit mode, draws a filled sphere at centerOfMassTransform and a wire sphere at the
        /// body's current center of mass; in play mode, the center-of-mass sphere is drawn only
        /// with debugMode and is filled when a custom center was applied in Start.
        /// </summary>
        void OnDrawGizmos()
        {
            if( ( centerOfMassTransform != null ) && !Application.isPlaying )
            {
                Gizmos.color = Color.magenta;
                Gizmos.DrawSphere( centerOfMassTransform.position, 0.05f );
            }

            if( debugMode || !Application.isPlaying )
            {
                // Fetched lazily because Start has not run in edit mode, so the field may still be
                // empty.
                if( rigidbody2D == null )
                {
                    rigidbody2D = GetComponent<Rigidbody2D>();
                }

                if( rigidbody2D != null )
                {
                    Gizmos.color = Color.magenta;

                    if( ( centerOfMassTransform != null ) && Application.isPlaying )
                    {
                        Gizmos.DrawSphere( rigidbody2D.worldCenterOfMass, 0.05f );
                    }
                    else
                    {
                        Gizmos.DrawWireSphere( rigidbody2D.worldCenterOfMass, 0.05f );
                    }
                }
            }
        }

        public bool HasStarted()
        {
            return ( started );
        }

        public bool InSimulation()
        {
            return ( inSimulation );
        }

        void Awake()
        {
            roles = GetComponents<TCGameRole>();
        }

        // Use this for initialization
        void Start()
        {
            colliders = GetComponents<Collider2D>();

            // Lookup order is the inspector value, then this object, then children, including
            // inactive ones.
            if( animatorTools == null )
            {
                animatorTools = GetComponent<AnimatorTools>();
                if( animatorTools == null )
                {
                    animatorTools = GetComponentInChildren<AnimatorTools>( true );
                }
            }

            rigidbody2D = GetComponent<Rigidbody2D>();

            active = true;
            
            foreach( TCGameRole role in roles )
            {
                // Every role is linked before its type is checked, so roles outside the four types
                // still get SetGameItem.
                role.SetGameItem( this );

                switch( role.roleType )
                {
                    case TCGameRole.RoleType.Food:
                        roleFood = (TCGameRoleFood)role;
                        break;
                    case TCGameRole.RoleType.Consumer:
                        roleConsumer = (TCGameRoleConsumer)role;
                        break;
                    case TCGameRole.RoleType.Producer:
                        roleProducer = (TCGameRoleProducer)role;
                        break;
                    case TCGameRole.RoleType.Scenery:
                        roleScenery = (TCGameRoleScenery)role;
                        break;
                }
            }

            if( sprite == null )
            {
                sprite = GetComponent<SpriteRenderer>();
            }

            if( ( centerOfMassTransform != null ) && ( rigidbody2D != null ) )
            {
                // Scales the child's local offset component-wise by this object's local scale,
                // e.g. offset (0.5, -0.2) with scale (2, 2) gives (1, -0.4).
                rigidbody2D.centerOfMass = (Vector2)( centerOfMassTransform.localPosition ) * (Vector2)( transform.localScale );
            }

            if( animatorTools != null )
            {
                // This subscription is removed again in OnDestroy.
                animatorTools.onClipChange += OnAnimatorClipChange;
            }

            if( animatorTools != null )
            {
                // Unscaled time keeps the animation advancing even when Time.timeScale is changed,
                // for example to zero.
                animatorTools.Animator().updateMode = AnimatorUpdateMode.UnscaledTime;
            }

            if( onStart != null )
            {
                onStart.Invoke();
            }

            // If no manager instance exists, the item is not registered and is not started
            // automatically.
            gameplayManager = GamePlayManager.instance;

            if( gameplayManager != null )
            {
                gameplayManager.AddGameItem( this );

                // An item spawned after the game has started catches up here instead of waiting
                // for a start notification.
                if( !started && gameplayManager.HasStarted() )
                {
                    OnGameStart();
                }
            }
        }
        
        public void TriggerDestroy()
        {
            Log( "Destroy GameItem" );
            Destroy( gameObject );
        }

        public void DisableRigidbody()
        {
            if( rigidbody2D != null )
            {
                rigidbody2D.simulated = false;
                rigidbody2D.gravityScale = 0;
                rigidbody2D.velocity = Vector3.zero;
                rigidbody2D.angularVelocity = 0;
            }
        }

        /// <summary>
        /// Checks run in order: a disabled or inactive item gives false; a working producer gives
        /// true wherever it is; inside the destroy area (edges inclusive), it gives true only for a
        /// simulated body moving past a threshold; outside the area, it calls MakeInactive and
        /// gives false, so later calls stop at the first check.
        /// </summary>
        public bool CheckIfActive()
        {
            if( !active || !gameObject.activeInHierarchy )
            {
                return ( false );
            }

            if( ( roleProducer != null ) && roleProducer.IsWorking() )
            {
                return ( true );
            }

            // Needs gameplayManager, which is set in Start, to be non-null from this point on.
            Bounds destroyAreaBounds = gameplayManager.destroyAreaSprite.bounds;

            if( transform.position.x <= destroyAreaBounds.max.x &&
                transform.position.y <= destroyAreaBounds.max.y &&
                transform.position.x >= destroyAreaBounds.min.x &&
                transform.position.y >= destroyAreaBounds.min.y )
            {
                if( ( rigidbody2D != null ) && rigidbody2D.simulated )
                {
                    // Angular velocity is in degrees per second, either way round, and linear
                    // velocity is in world units per second.
                    float angularMoveThresh = 25f;
                    float linearMoveThresh = 0.25f;

                    // Angular speed counts at the threshold and linear speed only above it:
                    // angularVelocity -30 counts as moving, while velocity (0.2, 0.1) has
                    // magnitude about 0.22 and does not.
                    if( ( Mathf.Abs( rigidbody2D.angularVelocity ) >= angularMoveThresh ) || ( rigidbody2D.velocity.magnitude > linearMoveThresh ) )
                    {
                        return ( true );
                    }
                }
            }
            else
            {
                MakeInactive();
            }

            return ( false );
        }

        public void MakeInactive()
        {
            active = false;

            if( rigidbody2D != null )
            {
                DisableRigidbody();
            }

            if( sprite != null )
            {
                // Each call halves RGB and cuts alpha to a third, so white (1, 1, 1, 1) becomes
                // (0.5, 0.5, 0.5, 0.33); calling it again dims the sprite further.
                sprite.color = new Color( sprite.color.r / 2, sprite.color.g / 2, sprite.color.b / 2, sprite.color.a / 3 );
            }
        }

        void OnDestroy()
        {
            if( gameplayManager != null )
            {
                // Unregisters so the manager's list does not keep a destroyed item.
                gameplayManager.RemoveGameItem( this );
            }

            if( animatorTools != null )
            {
                animatorTools.onClipChange -= OnAnimatorClipChange;
            }
        }

        public void OnGameStart()
        {
            // Set before notifying the roles, so HasStarted already reports true inside their
            // callbacks and the inspector events.
            started = true;

            foreach( TCGameRole role in roles )
            {
                role.OnGameStart();
            }

            if( onGameStart != null )
            {
                onGameStart.Invoke();
            }
        }

        public void OnGamePlaySimulation()
        {
            inSimulation = true;

            foreach( TCGameRole role in roles )
            {
                role.OnGamePlaySimulation();
            }

            if( onGamePlaySimulation != null )
            {
                onGamePlaySimulation.Invoke();
            }
        }

        public void OnGameEndSimulationStart()
        {
            // Cleared here, so collisions during the end-of-simulation phase are no longer
            // forwarded; OnGameEndSimulation does not change the flag.
            inSimulation = false;

            foreach( TCGameRole role in roles )
            {
                role.OnGameEndSimulationStart();
            }

            if( onGameEndSimulationStart != null )
            {
                onGameEndSimulationStart.Invoke();
            }
        }

        public void OnGameEndSimulation()
        {
            foreach( TCGameRole role in roles )
            {
                role.OnGameEndSimulation();
            }

            if( onGameEndSimulation != null )
            {
                onGameEndSimulation.Invoke();
            }
        }

        public void OnDrawLineCollision()
        {
            if( onDrawLineCollisionEvent != null )
            {
                onDrawLineCollisionEvent.Invoke();
            }
        }

        void OnCollisionEnter2D( Collision2D collision )
        {
            // Collisions outside simulation never reach the roles.
            if( inSimulation )
            {
                foreach( TCGameRole role in roles )
                {
                    role.OnSimulationCollision( collision );    
                }
            }
        }

        void OnAnimatorClipChange( string clipName )
        {
            // Forwards the clip name from the AnimatorTools subscription made in Start to each
            // role.
            foreach( TCGameRole role in roles )
            {
                role.OnAnimatorClipChange( clipName );
            }
        }

        public void Log( string msg )
        {
            // Messages are dropped unless debugMode is on; when printed, they are prefixed with
            // the object's name.
            if( debugMode )
            {
                Debug.Log( "TCGameItem '" + gameObject.name + "': " + msg );
            }
        }
    }
}
