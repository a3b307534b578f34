/*
 * Editor-placeable trigger entity that logs area entry and exit. It forwards each one to OnEnter
 * or OnLeave with itself, the entering entity and the area. Reset is an empty hook run on spawn,
 * on editor reset and on every property change, for subclasses to rebuild their state.
 */
using System.Reflection;

namespace CryGameCode.Entities
{
    using CryEngine;

    [Entity(EditorHelper = "Editor/Objects/spawnpointhelper.cgf", Category = "Triggers", Icon = "Trigger.bmp")]
    public class EventTrigger : Entity
    {
        #region Events

        public event AreaEventDelegate OnEnter;
        public event AreaEventDelegate OnLeave;

        #endregion

        protected override void OnEditorReset(bool enteringGame)
        {
            Reset();
        }

        protected virtual void Reset()
        {
        }

        public override void OnSpawn()
        {
            Reset();
        }

        #region Overrides

        protected override void OnPropertyChanged(MemberInfo memberInfo, EditorPropertyType propertyType, object newValue)
        {
            Reset();
        }

        protected override void OnEnterArea(EntityId entityId, int areaId, EntityId areaEntityId)
        {
            Debug.LogAlways("Entered area");

			// Skipped when nothing is subscribed; Descent subscribes here on its end trigger.
			if (OnEnter != null)
                OnEnter(this,Entity.Get(entityId),Area.GetArea(areaId));
        }

        protected override void OnLeaveArea(EntityId entityId, int areaId, EntityId areaEntityId)
        {
            Debug.LogAlways("Left area");

			if (OnLeave != null)
                OnLeave(this,Entity.Get(entityId),Area.GetArea(areaId));
        }

        #endregion
    }
}
