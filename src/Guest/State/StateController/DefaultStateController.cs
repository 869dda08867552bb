/*
 * Uses the base controller's random state selection without changes.
 */
namespace PoolPartyPanic.Assets.Scripts.Guest.State.StateController
{
	public class DefaultStateController : AbstractStateController
	{
		public DefaultStateController(Guest guest) : base(guest)
		{
		}
	}
}
