/*
 * Plain holder for the display names of the inputs bound to the action, interact, pick-up and
 * alarm commands; each control scheme fills one through the constructor, where any omitted name
 * defaults to an empty string, and returns it from GetKeys.
 */
namespace PoolPartyPanic.Assets.Scripts.Player.Controls
{
    public class KeyBindings
    {
        public KeyBindings(string action = "", string interact = "", string pickup = "", string alarm = "")
        {
            Action = action;
            Interact = interact;
            Pickup = pickup;
            Alarm = alarm;
        }

        public string Action { get; set; }
        public string Pickup { get; set; }

        public string Interact { get; set; }

        public string Alarm { get; set; }
    }
}
