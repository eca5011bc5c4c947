using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.AI;
using UnityStandIn;
using Xunit;

public class SharedPlayerTests
{
    public class Runner : MonoBehaviour { }

    [Fact]
    public void ClosedCaptionReportsTheDialogAndShowsTheLineOfEachMoment()
    {
        string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(Path.Combine(root, "XML"));
        File.WriteAllText(Path.Combine(root, "XML", "Localization_ESP.xml"),
            "<Localization><CutScenes><IntroGameplay><Line start=\"0\">Hola</Line><Line start=\"1\">Adiós</Line></IntroGameplay></CutScenes></Localization>");
        string oldRoot = Host.ResourcesRoot;
        Host.ResourcesRoot = root;
        try
        {
            Host.Reset();
            Constants.IsSubtitlesActive = true;
            Runner runner = Host.Build(() => new GameObject("Voice", typeof(AudioSource)).AddComponent<Runner>());
            var reports = new List<(float elapsed, float length)>();
            runner.StartCoroutine(ClosedCaption.PlayDialog(runner.GetComponent<AudioSource>(), new AudioClip { length = 2 }, (e, l) =>
            {
                reports.Add((e, l));
                ClosedCaption.Runtime(Language.Spanish, ChapterID.IntroGameplay, e, l);
            }));
            string Subtitle() => GameObject.Find("ClosedCaption").GetComponent<UnityEngine.UI.Text>().text;

            Host.StepSeconds(0.5f);
            Assert.Equal("Hola", Subtitle());
            Host.StepSeconds(1f);
            Assert.Equal("Adiós", Subtitle());
            Assert.All(reports, r => Assert.Equal(2, r.length));
            Host.StepSeconds(1f);
            Assert.Equal((2f, 2f), reports[^1]);
            Assert.Equal("", Subtitle());
        }
        finally
        {
            Host.ResourcesRoot = oldRoot;
        }
    }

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
        Assert.True(Host.StepUntil(() => reached == 1, 600));
        Assert.True(toPlayer);
        Assert.InRange(Vector3.Distance(worker.transform.position, player.transform.position), 1.4f, 1.5f);

        worker.SetTarget(workPlace, TypeOfTargetMovement.Tween);
        Assert.True(Host.StepUntil(() => reached == 2, 600));
        Assert.False(toPlayer);
        Assert.Equal(workPlace.position, worker.transform.position);
    }
}
