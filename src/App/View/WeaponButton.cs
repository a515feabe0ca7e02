/*
 * Controls the special-attack button, which becomes clickable when the weapon gauge reaches 1 and
 * unclickable below that. A click sends the SpecialAttack event. The isAct flag, shared by the
 * closures, filters out clicks. Resetting the game to Init or receiving a SpecialAttack event
 * disables the button and clears the flag.
 */
using Parameter;
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityGame.Core;

namespace UnityGame.App.View
{
    public class WeaponButton : MonoBehaviour
    {
        private void Start()
        {
            var btn = gameObject.GetButton();

            bool isAct = false;
            var init = new UnityAction(() => {
                btn.interactable = false;
                isAct = false;
            });

            var game = Singleton<GameController>.Instance;

            game.StreamStatus
                .Where( s => s == GameStatus.Init )
                .Subscribe( _ => init() );

            game.StreamEvent
                .Where( s => s == GameEvent.SpecialAttack )
                .Subscribe( _ => init() );

            // The gauge counts as full at 1 or more, so a value of 0.99 leaves the button
            // disabled.
            game.StreamWeaponGauge
                .Where( v => v >= 1 )
                .Subscribe( _ => btn.interactable = true );

            game.StreamWeaponGauge
                .Where( v => v < 1 )
                .Subscribe( _ => btn.interactable = false );

            // Clicks are throttled to one per 0.1 s and are then dropped while isAct is set.
            var button =
                gameObject
                    .GetButton()
                    ?.OnClickAsObservable()
                    .ThrottleFirst(TimeSpan.FromSeconds(0.1f))
                    .Where( _ => isAct == false );

            button?.Subscribe(
                _ =>
                {
                    isAct = true;
                    game.SendEvent( GameEvent.SpecialAttack );
                }
            );
        }
    }
}
