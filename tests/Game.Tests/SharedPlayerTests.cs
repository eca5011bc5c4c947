using System.Collections.Generic;
using System.IO;
using UnityEngine;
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
}
