/*
 * Drives the tap-to-start prompt, which stays invisible until the controller raises WaitTap and
 * then shows and animates. The first left click or tap switches the game to Play, fires the
 * animator's IsEnd trigger, and hides the prompt once the animator reaches its Play state. One
 * disposable variable is reused for two stages: the click watch disposes itself as soon as it
 * fires and is replaced by a per-frame state watch that also disposes itself. The label text is
 * split at its first space into left and right halves.
 */
using System;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.Core;
using UnityGame.Utility;

namespace UnityGame.App.View
{
    public class StartText : ActionBase
    {
        [SerializeField]
        private Text _TextLeft = null;
        [SerializeField]
        private Text _TextRight = null;

        [SerializeField]
        private string _VariableName = string.Empty;

        void Start()
        {
            var anim = GetComponent<Animator>();
            var cg = GetComponent<CanvasGroup>();
            var game = Singleton<GameController>.Instance;

            game.StreamEvent
                .Where( x => x == GameEvent.WaitTap )
                .Subscribe(
                    _ =>
                    {
                        cg.alpha = 1;

                        anim.enabled = true;

                        // Declared before it is assigned so the lambdas below can dispose of their
                        // own subscription.
                        IDisposable disposable = null;
                        disposable =
                            gameObject.UpdateAsObservable()
                                .Where( __ => Input.GetMouseButtonDown( 0 ) )
                                .Subscribe(
                                    __ =>
                                    {
                                        disposable.Dispose();

                                        game.SendStatus( GameStatus.Play );

                                        anim.SetTrigger( "IsEnd" );

                                        // Checked in LateUpdate, after this frame's animator
                                        // update, until layer 0 reports the state named Play.
                                        disposable =
                                            gameObject.LateUpdateAsObservable()
                                                .Select( ___ => anim.GetCurrentAnimatorStateInfo( 0 ) )
                                                .Where( info => info.IsName( "Play" ) )
                                                .Subscribe(
                                                    ___ =>
                                                    {
                                                        cg.alpha = 0;

                                                        disposable.Dispose();

                                                        anim.enabled = false;
                                                    }
                                                );
                                    }
                                );
                    }
                );

            // The prompt starts hidden; only a WaitTap event makes it visible.
            cg.alpha = 0;

            var text = TextData.Get( _VariableName );
            // The text must contain a space. Only the first space splits it, so "a b c" gives "a"
            // on the left and "b c" on the right.
            _TextLeft.text = text.Substring( 0, text.IndexOf( " " ) );
            _TextRight.text = text.Substring( text.IndexOf( " " ) + 1 );
        }
    }
}
