/*
 * Editor marker that moves an entity onto its own position and rotation. Actors are raised 0.935
 * above the point, and the editor-exposed Priority is stored alongside.
 */
using System;

namespace CryGameCode.Entities
{
    using CryEngine;

    [Entity(Category = "Others", EditorHelper = "Editor/Objects/spawnpointhelper.cgf")]
    internal class SpawnPoint : Entity
    {
        #region Fields

        private int priority = 50;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the priority, higher priority is preferred.
        /// </summary>
        [EditorProperty]
        public int Priority
        {
            get
            {
                return this.priority;
            }
            set
            {
                this.priority = value;
            }
        }
        #endregion

        #region Methods

        public void Spawn(EntityBase otherEntity)
        {
            // A null entity throws NullReferenceException with the parameter name as the message.
            if (otherEntity == null)
                throw new NullReferenceException("otherEntity");

            // The offset starts at zero, so non-actors land exactly on the point.
            var position = Vec3.Zero;

            if(otherEntity is Actor)
                position.Z = 0.935f;

            otherEntity.Position = Position + position;
            otherEntity.Rotation = Rotation;
        }

        #endregion
    }
}
