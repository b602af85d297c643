// Stand-in for the UI Extensions MenuManager: makes menus from its prefabs under itself, keeps the stack
// of open menus (hiding those beneath a menu that asks for it), opens the first prefab's menu at Start
// and sends Escape to the top menu's OnBackPressed.
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
    public class MenuManager : MonoBehaviour
    {
        /// <summary>One prefab per menu type; the first is opened at Start.</summary>
        public List<Menu> MenuPrefabs = new List<Menu>();

        private readonly List<Menu> _stack = new List<Menu>();

        public static MenuManager Instance { get; private set; }

        /// <summary>The open menus, bottom first; the last one is on top.</summary>
        public IReadOnlyList<Menu> MenuStack => _stack;

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        private void Start()
        {
            if (MenuPrefabs.Count > 0)
            {
                OpenMenu(Instantiate(MenuPrefabs[0], transform));
            }
        }

        private void Update()
        {
            _stack.RemoveAll(m => m == null);
            if (Input.GetKeyDown(KeyCode.Escape) && _stack.Count > 0)
            {
                _stack[_stack.Count - 1].OnBackPressed();
            }
        }

        public T CreateInstance<T>() where T : Menu
        {
            foreach (var prefab in MenuPrefabs)
            {
                if (prefab is T menu)
                {
                    return Instantiate(menu, transform);
                }
            }

            throw new System.InvalidOperationException("MenuManager has no prefab for menu " + typeof(T).Name);
        }

        public void OpenMenu(Menu instance)
        {
            _stack.RemoveAll(m => m == null || m == instance);
            _stack.Add(instance);
            ShowTopMenus();
        }

        public void CloseMenu(Menu menu)
        {
            if (!_stack.Remove(menu))
            {
                Debug.LogErrorFormat("Menu {0} cannot be closed because it is not open", menu.name);
                return;
            }

            if (menu.DestroyWhenClosed)
            {
                Destroy(menu.gameObject);
            }
            else
            {
                menu.gameObject.SetActive(false);
            }

            ShowTopMenus();
        }

        // Shows menus from the top down to the first one that hides those beneath it; hides the rest.
        private void ShowTopMenus()
        {
            _stack.RemoveAll(m => m == null);
            var visible = true;
            for (var i = _stack.Count - 1; i >= 0; i--)
            {
                _stack[i].gameObject.SetActive(visible);
                if (_stack[i].DisableMenusUnderneath)
                {
                    visible = false;
                }
            }
        }
    }
}
