/*
 * Moves a DragonBones character between preset local positions with DOTween and turns it to face
 * the way it travels. With a hit object assigned, Start runs a loop: obj walks from seats[0] to
 * seats[1] and idles, hit walks to seats[3] and plays "gongji" once, then obj plays "si" and both
 * head to seats[2], where SetHit starts the loop again. Without hit, obj visits the seats in
 * order, idling with a random daiji clip for a random wait between moves, and walks or jumps
 * depending on jump.
 */
using System;
using DG.Tweening;
using DragonBones;
using QFramework;
using UnityEngine;
using Object = System.Object;

public class AnimationState : MonoBehaviour
{
    [SerializeField] private GameObject obj;
    [SerializeField] private GameObject hit;
    /// <summary>
    /// Local positions; the hit loop reads indices 0 to 3, so it needs at least four entries, while
    /// the walk loop visits every entry in turn and wraps to 0.
    /// </summary>
    [SerializeField] private Vector3[] seats;
    /// <summary>
    /// Idle clip names; SetDaiji picks one at random, while WaitHit always uses daiji[0].
    /// </summary>
    [SerializeField] private string[] daiji;
    /// <summary>
    /// Inverts the computed facing, so moving toward smaller x gives 0 degrees instead of 180.
    /// </summary>
    [SerializeField] private bool reverse;
    [SerializeField] private bool jump;
    /// <summary>
    /// Current seat in the walk loop; it starts at 0, so the first move goes from seats[0] toward
    /// seats[1].
    /// </summary>
    private int index;

    private void Start()
    {
        if (hit)
        {
            SetHit();
        }
        else
        {
            OnWalkEnd();
        }
    }

    private void Update()
    {
    }

    private void SetHit()
    {
        // A zero-duration tween snaps obj to the start seat before the walk begins.
        obj.transform.DOLocalMove(seats[0], 0);
        var fromX = seats[0].x;
        var left = seats[1].x < fromX;
        // Moving from x=2 to x=-1 makes left true, so obj turns to 180 degrees on Y unless reverse
        // flips it to 0.
        left = reverse ? !left : left;
        obj.transform.DOLocalRotate(new Vector3(0, left ? 180 : 0), 0);
        obj.GetComponent<UnityArmatureComponent>().animation.Play("zou");
        obj.transform.DOLocalMove(seats[1], 3).OnComplete(WaitHit);
    }

    private void WaitHit()
    {
        obj.GetComponent<UnityArmatureComponent>().animation.Play(daiji[0]);
        var fromX = seats[2].x;
        var left = seats[3].x < fromX;
        left = reverse ? !left : left;
        hit.transform.DOLocalRotate(new Vector3(0, left ? 180 : 0), 0);
        hit.GetComponent<UnityArmatureComponent>().animation.Play("zou");
        hit.transform.DOLocalMove(seats[3], 5).OnComplete(Hit);
    }

    private void Hit()
    {
        hit.GetComponent<UnityArmatureComponent>().animation.Play("gongji", 1);
        // Waits 0.8 seconds so the attack clip plays before obj reacts.
        Invoke(nameof(HitEnd), 0.8f);
    }

    private void HitEnd()
    {
        obj.GetComponent<UnityArmatureComponent>().animation.Play("si");
        //复活
        obj.transform.DOLocalMove(seats[2], 5).OnComplete(SetHit);
        var fromX = seats[3].x;
        var left = seats[2].x < fromX;
        left = reverse ? !left : left;
        hit.transform.DOLocalRotate(new Vector3(0, left ? 180 : 0), 0);
        hit.GetComponent<UnityArmatureComponent>().animation.Play("zou");
        // This move has no callback; hit is not moved again until WaitHit.
        hit.transform.DOLocalMove(seats[2], 5);
    }

    public void SetZou()
    {
        var lastx = seats[index].x;
        // Increments, then wraps: with 3 seats, index 2 becomes 3, which is reset to 0.
        index = (++index) >= seats.Length ? 0 : index;
        var left = seats[index].x < lastx;
        left = reverse ? !left : left;
        obj.transform.DOLocalRotate(new Vector3(0, left ? 180 : 0), 0);
        obj.GetComponent<UnityArmatureComponent>().animation.Play("zou");
        obj.transform.DOLocalMove(seats[index], 1.5f + RandomManager.Instance.NextFloat(2)).OnComplete(OnWalkEnd);
    }

    public void SetJump()
    {
        var lastx = seats[index].x;
        index = (++index) >= seats.Length ? 0 : index;
        var left = seats[index].x < lastx;
        left = reverse ? !left : left;
        obj.transform.DOLocalRotate(new Vector3(0, left ? 180 : 0), 0);
        // Plays the walk clip once rather than looping, to match the short 0.66 second move.
        obj.GetComponent<UnityArmatureComponent>().animation.Play("zou", 1);
        obj.transform.DOLocalMove(seats[index], 0.66f).OnComplete(OnWalkEnd);
    }

    private void OnWalkEnd()
    {
        SetDaiji();
        var wait = RandomManager.Instance.NextInt(5) + 3;
        if (jump)
        {
            // Invoke looks the method up by name, so the string must match exactly; each move's
            // completion schedules the next one, which keeps the loop going.
            Invoke("SetJump", wait);
        }
        else
        {
            Invoke("SetZou", wait);
        }
    }

    public void SetDaiji()
    {
        var an = obj.GetComponent<UnityArmatureComponent>();
        var i = RandomManager.Instance.NextInt(daiji.Length);
        an.animation.Play(daiji[i]);
    }
}
