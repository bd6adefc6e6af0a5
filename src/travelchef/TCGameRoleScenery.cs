using UnityEngine;

namespace com.lantavik.travelchef
{
    /// <summary>
    /// Scenery role: static or loose level pieces that only take part in physics.
    /// </summary>
    public class TCGameRoleScenery : TCGameRole
    {
        private void Awake()
        {
            // Set here, like the other roles, so lookups work before Start runs.
            this.roleType = RoleType.Scenery;
            if (Application.isPlaying)
            {
                gameObject.layer = LayerMask.NameToLayer(GamePlayManager.Settings.sceneryHelperLayer);
                gameObject.tag = GamePlayManager.Settings.sceneryTag;
            }
        }
    }
}
