/*
 * Checks that a worker with FollowAI joins a player's follower list once SetMeInPlayer hands it
 * that player. It then checks that the worker walks up to the player and, after being given a
 * tween target, lands exactly on its work place. The test counts ReachDestination events and keeps
 * the last CloseToPlayer flag, so each phase can be awaited in turn and checked in order.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityStandIn;
using Xunit;

public class SharedPlayerTests
{
    // A player as the chapters' prefabs hold it: movement, animator, flip and a character child.
    static PlayerAgentMovement NewPlayer() => Host.Build(() =>
    {
        var go = new GameObject("Player", typeof(NavMeshAgent), typeof(PlayerController), typeof(PlayerAgentMovement), typeof(PlayerAnimator), typeof(PlayerFlip));
        new GameObject("Jeanne", typeof(Animator), typeof(MyCharacterController)).transform.SetParent(go.transform);
        return go.GetComponent<PlayerAgentMovement>();
    });

    [Fact]
    public void FollowAIJoinsThePlayersLineFollowsHimAndTweensToAWorkPlace()
    {
        Host.Reset();
        PlayerAgentMovement player = NewPlayer();
        FollowAI worker = Host.Build(() =>
        {
            var go = new GameObject("Worker", typeof(NavMeshAgent));
            new GameObject("Beggar", typeof(Animator)).transform.SetParent(go.transform);
            go.transform.position = new Vector3(10, 0, 0);
            return go.AddComponent<FollowAI>();
        });
        Transform workPlace = new GameObject("WorkPlace").transform;
        workPlace.position = new Vector3(0, 0, 8);
        bool? toPlayer = null;
        int reached = 0;
        worker.CloseToPlayer += b => toPlayer = b;
        worker.ReachDestination += () => reached++;

        worker.SetMeInPlayer(player);
        Assert.Contains(worker, player.GetAllFollowers());
        // The worker starts 10 units from the player, and StepUntil allows up to 600 steps for the
        // first arrival to raise ReachDestination.
        Assert.True(Host.StepUntil(() => reached == 1, 600));
        Assert.True(toPlayer);
        // The worker is expected to stop between 1.4 and 1.5 units from the player, not on top of
        // him.
        Assert.InRange(Vector3.Distance(worker.transform.position, player.transform.position), 1.4f, 1.5f);

        // Moving to the work place is expected to raise CloseToPlayer with false, and the tween
        // must end exactly on the target with no stopping distance left over.
        worker.SetTarget(workPlace, TypeOfTargetMovement.Tween);
        Assert.True(Host.StepUntil(() => reached == 2, 600));
        Assert.False(toPlayer);
        Assert.Equal(workPlace.position, worker.transform.position);
    }
}
