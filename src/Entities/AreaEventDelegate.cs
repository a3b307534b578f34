/*
 * Defines the callback signature for notifications involving an area trigger, an entity and an
 * area.
 */
using CryEngine;
using CryEngine.Initialization;

namespace CryGameCode.Entities
{
	public delegate void AreaEventDelegate(Entity areaTrigger, EntityBase entity, Area area);
}
