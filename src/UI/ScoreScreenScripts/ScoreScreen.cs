using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.UI.ScoreScreenScripts
{
    // TODO(issue 7): placeholder, the score screen is written for real there.
    public class ScoreScreen : MonoBehaviour
    {
        public void LoadLevelSelect()
        {
        }
    }
}
