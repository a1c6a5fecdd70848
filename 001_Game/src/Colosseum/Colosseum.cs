/*
 * Runs the colosseum screen as a module. OnLoad loads its background music clip and view entity,
 * wraps the entity in a ColosseumView and binds itself as presenter. OnOpen plays that music and
 * shows the view, OnClose hides it, and OnUnload releases both resources. OnLoad must run before
 * OnOpen or OnClose, since they use _view.
 */
using UnityEngine;
using Framework.Core;

namespace Game.Colosseum
{
    public class Colosseum : Module, IColosseumPresenter
    {
        private ColosseumView _view;

        public Colosseum() { }

        public override void OnLoad(Bundle bundle)
        {
            Manager<AudioManager>.Instance.LoadAudioClip("bgm_square_2", "Audios/bgm_square_2");

            var viewEntity = Manager<ViewManager>.Instance.LoadViewEntity("ColosseumView");
            _view = new ColosseumView(viewEntity);
            _view.BindPresenter(this);
        }

        public override void OnUnload(Bundle bundle)
        {
            Manager<AudioManager>.Instance.UnloadAudioClip("bgm_square_2");

            Manager<ViewManager>.Instance.UnloadViewEntity("ColosseumView");
        }

        public override void OnOpen(Bundle bundle)
        {
            Manager<AudioManager>.Instance.PlayBgm("bgm_square_2");

            _view.ShowAsNoMask();
        }

        public override void OnClose(Bundle bundle)
        {
            _view.Hide();
        }

        public void OnCloseClick()
        {
            // Leaving closes this module and returns to Hall, unlike the fight and competition
            // buttons, which open their modules without closing this one.
            Module.CloseModule(nameof(Colosseum), null);
            Module.OpenModule("Hall", null);
        }

        public void OnFightClick()
        {
            Module.OpenModule("Arena", null);
        }

        public void OnCompetitionClick()
        {
            Module.OpenModule("Competition", null);
        }
    }
}
