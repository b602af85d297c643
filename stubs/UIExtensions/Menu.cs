// Stand-in for the UI Extensions menu system's menus: Menu, Menu<T> and SimpleMenu<T>. A menu type has
// one live instance at a time, which its static Open/Close put on and take off the MenuManager's stack.
namespace UnityEngine.UI.Extensions
{
    public abstract class Menu : MonoBehaviour
    {
        /// <summary>Closing destroys the menu; otherwise it is only hidden and shown again on the next Open.</summary>
        public bool DestroyWhenClosed = true;

        /// <summary>While this menu is open, the menus beneath it on the stack are hidden.</summary>
        public bool DisableMenusUnderneath = true;

        public abstract void OnBackPressed();
    }

    public abstract class Menu<T> : Menu where T : Menu<T>
    {
        public static T Instance { get; private set; }

        protected virtual void Awake()
        {
            Instance = (T)this;
        }

        protected virtual void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        protected static void Open()
        {
            if (Instance == null)
            {
                Instance = MenuManager.Instance.CreateInstance<T>();
            }

            MenuManager.Instance.OpenMenu(Instance);
        }

        protected static void Close()
        {
            if (Instance == null)
            {
                Debug.LogErrorFormat("Trying to close menu {0} but Instance is null", typeof(T).Name);
                return;
            }

            MenuManager.Instance.CloseMenu(Instance);
        }

        public override void OnBackPressed()
        {
            Close();
        }
    }

    public abstract class SimpleMenu<T> : Menu<T> where T : SimpleMenu<T>
    {
        public static void Show()
        {
            Open();
        }

        public static void Hide()
        {
            Close();
        }
    }
}
