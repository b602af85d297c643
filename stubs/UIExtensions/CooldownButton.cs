// Stand-in for the UI Extensions CooldownButton: pressing it while ready starts a cooldown whose elapsed
// time grows with the frame time until it reaches CooldownTimeout.
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    public class CooldownButton : MonoBehaviour, IPointerDownHandler
    {
        public float CooldownTimeout = 1f;

        public float CooldownTimeElapsed { get; private set; }

        public bool CooldownActive { get; private set; }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!CooldownActive)
            {
                CooldownTimeElapsed = 0f;
                CooldownActive = true;
            }
        }

        private void Update()
        {
            if (!CooldownActive)
            {
                return;
            }

            CooldownTimeElapsed += Time.deltaTime;
            if (CooldownTimeElapsed >= CooldownTimeout)
            {
                CooldownActive = false;
            }
        }
    }
}
