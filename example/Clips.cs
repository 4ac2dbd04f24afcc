// The engine's animation clips, reduced to what the scripts rely on: the events a clip sends by
// name at its key frames, and the weapon collider a swing switches on. Step runs once a frame.
using System.Collections.Generic;
using UnityEngine;

public static class Clips
{
    /// <summary>
    /// Per animator, the state it was last seen in and the seconds spent in that state; the clock
    /// restarts at zero when the state changes.
    /// </summary>
    static readonly Dictionary<Animator, (int state, float time)> playing = new Dictionary<Animator, (int, float)>();

    public static void Step(float deltaTime)
    {
        foreach (SpiderReloaded spider in Object.FindObjectsOfType<SpiderReloaded>())
        {
            Animator animator = spider.GetComponent<Animator>();
            int state = animator.GetInteger("AnimationStates");
            // Advance returns the time before this frame and stores the time after it, so before
            // and now bracket this frame; Advance must run first or the lookup finds no entry on
            // an animator's first frame.
            float before = Advance(animator, state, deltaTime), now = playing[animator].time;
            if (state == 1 && Crossed(before, now, 0.5f))
            {
                spider.SendMessage("Alarmed");
            }
            // The bite repeats every second because time is wrapped with % 1f; for example, before
            // 1.39 wraps to 0.39 and 0.39 + 1/60 ≈ 0.407 crosses 0.4.
            if (state == 3 && Crossed(before % 1f, before % 1f + deltaTime, 0.4f))
            {
                spider.SendMessage("biteColliderActivate");
            }
            if (state == 3 && Crossed(before % 1f, before % 1f + deltaTime, 0.7f))
            {
                spider.SendMessage("biteColliderDeactivate");
            }
            // Dying time is not wrapped, so StartDissolving and addQuestItem fire once, one second
            // into state 5.
            if (state == 5 && Crossed(before, now, 1f))
            {
                spider.SendMessage("StartDissolving");
                spider.SendMessage("addQuestItem");
            }
        }
        foreach (PlayerController player in Object.FindObjectsOfType<PlayerController>())
        {
            Animator animator = player.GetComponent<Animator>();
            // The player's clock is keyed by the Attack value, so every change of Attack, 0
            // included, restarts it.
            float before = Advance(animator, animator.GetInteger("Attack"), deltaTime), now = playing[animator].time;
            Weapon weapon = player.GetComponent<PlayerCombat>().currentWeapon;
            // The weapon collider is on from 0.1 s to 0.5 s of attack state 1, once per entry into
            // that state.
            if (animator.GetInteger("Attack") == 1 && Crossed(before, now, 0.1f))
            {
                weapon.GetComponent<BoxCollider>().enabled = true;
            }
            if (animator.GetInteger("Attack") == 1 && Crossed(before, now, 0.5f))
            {
                weapon.GetComponent<BoxCollider>().enabled = false;
                weapon.weaponModels.SendMessage("stopAttack");
            }
        }
    }

    static float Advance(Animator animator, int state, float deltaTime)
    {
        // A missing entry leaves clip at its default (0, 0), so a new animator in state 0 starts
        // at zero just as a reset would.
        playing.TryGetValue(animator, out var clip);
        if (clip.state != state)
        {
            clip = (state, 0f);
        }
        playing[animator] = (state, clip.time + deltaTime);
        return clip.time;
    }

    /// <summary>
    /// The half-open test fires a mark on exactly one frame: before 0.49 and now ≈ 0.507 cross 0.5,
    /// and the next frame's before, 0.507, is no longer below it.
    /// </summary>
    static bool Crossed(float before, float now, float mark) => before < mark && now >= mark;
}
