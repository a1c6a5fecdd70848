using Framework.Core;
using UnityEngine;

namespace Game.Common
{
    /// <summary>
    /// Gives the game the UI root, the "UIRoot" child of the FrameworkEngine object that views
    /// are loaded under.
    /// </summary>
    public class UIManager : MonoAdapterManager<UIManager>
    {
        public Transform viewRoot { get; private set; }

        public override void OnInit()
        {
            viewRoot = FrameworkEngine.Instance.UIRoot;
        }

        protected override void OnDestroy()
        {
            viewRoot = null;
        }
    }
}
