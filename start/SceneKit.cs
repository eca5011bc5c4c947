// What the chapters' scene registrations build with: objects made, placed and set as the inspector sets them, the
// parts several scenes hold alike (rooms, players' signals, avatar buttons), timelines and clips that do what their
// signals and animation events do in the editor, and cinematic scenes.
using System;
using System.Linq;
using System.Reflection;
using Cinemachine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;

public static class SceneKit
{
    public static GameObject Go(string name, Transform parent, params Type[] types)
    {
        GameObject go = new GameObject(name, types);
        if (parent) go.transform.SetParent(parent, false);
        return go;
    }

    public static T Add<T>(string name, Transform parent) where T : Component => Go(name, parent, typeof(T)).GetComponent<T>();

    // A UI element: its transform is a RectTransform.
    public static GameObject UI(string name, Transform parent, params Type[] types) => Go(name, parent, new[] { typeof(RectTransform) }.Concat(types).ToArray());

    public static T UI<T>(string name, Transform parent, params Type[] types) where T : Component => UI(name, parent, new[] { typeof(T) }.Concat(types).ToArray()).GetComponent<T>();

    public static GameObject At(GameObject go, Vector3 position)
    {
        go.transform.position = position;
        return go;
    }

    // The scene's music: a source for each track the game plays by name, under the MusicManager.
    public static void Music(float seconds, params string[] tracks)
    {
        Transform music = Go("Music", null, typeof(MusicManager)).transform;
        foreach (string track in tracks) Add<AudioSource>(track, music).clip = new AudioClip { name = track, length = seconds };
    }

    // The main camera with the given components, behind the scene (z -10) so that rays from it reach its colliders.
    public static GameObject MainCamera(params Type[] types)
    {
        GameObject camera = At(Go("Main Camera", null, new[] { typeof(Camera) }.Concat(types).ToArray()), new Vector3(0, 0, -10));
        camera.tag = "MainCamera";
        return camera;
    }

    // The main camera with its gray effect and cinematic bars, driven by the virtual cameras; returns the UI camera
    // under it.
    public static Camera GrayCamera()
    {
        GameObject camera = MainCamera(typeof(GrayEffect), typeof(CinemachineBrain));
        camera.GetComponent<GrayEffect>().material = new Material { name = "Gray" };
        Go("CinematicBars", camera.transform);
        return Add<Camera>("UI Camera", camera.transform);
    }

    // What a click needs: the scene's event system, and colliders tagged as MouseInputManager looks for them.
    public static EventSystem Events() => Add<EventSystem>("EventSystem", null);

    public static GameObject Clickable(GameObject go, string tag, Vector3 size)
    {
        go.AddComponent<BoxCollider>().size = size;
        go.tag = tag;
        return go;
    }

    // The floor of a walkable area: a "ClickAble" collider around the given center.
    public static GameObject Floor(string name, Transform parent, Vector3 center, Vector3 size) => Clickable(At(Go(name, parent), center), "ClickAble", size);

    public static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    // Sets serialized fields given as name, value pairs.
    public static T Set<T>(T target, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2) UnityStandIn.Host.SetField(target, (string)fields[i], fields[i + 1]);
        return target;
    }

    public static GameObject Blinking(GameObject go)
    {
        Set(go.GetComponent<BlinkController>(), "closedEyes", Go("ClosedEyes", go.transform));
        return go;
    }

    // A room: its trigger, of the size given, covering it; its lights for each time of day and its virtual camera under
    // the room's root.
    public static RoomController Room(string name, Places place, Vector3 at, Vector3 size, Transform parent)
    {
        GameObject root = At(Go(name, parent), at);
        RoomController room = Go("Room", root.transform, typeof(BoxCollider), typeof(RoomController)).GetComponent<RoomController>();
        room.GetComponent<BoxCollider>().size = size;
        room.place = place;
        room.night = Go("DayTime", root.transform);
        foreach (string time in new[] { "Morning", "Midday", "Sunset", "Night" })
            Go(time, room.night.transform);
        room.myCamera = Go("Camera", root.transform);
        Go("VirtualCamera", room.myCamera.transform, typeof(CinemachineVirtualCamera));
        return room;
    }

    // The signals over a player's head: the icon, the key and the progress bar with its gear.
    public static Transform PlayerSignals(GameObject player, Sprite[] sprites)
    {
        Transform canvas = UI("Signals", player.transform, typeof(Canvas)).transform;
        Image bar = UI<Image>("ProgressBar", canvas);
        UI<Image>("Gear", bar.transform);
        Set(player.GetComponent<PlayerUISignals>(), "mainIconImage", UI<Image>("Icon", UI("Icons", canvas).transform), "keyIconImage", UI<Image>("Key", canvas),
            "imageProgressBar", bar, "signalsSprites", sprites, "keySprites", new Sprite[0]);
        return canvas;
    }

    public static CinemachineVirtualCamera VirtualCamera(string name, Transform parent, bool active = false)
    {
        GameObject holder = Go(name, parent);
        holder.SetActive(active);
        return Go("VirtualCamera", holder.transform, typeof(CinemachineVirtualCamera)).GetComponent<CinemachineVirtualCamera>();
    }

    public static AvatarsUIsSettings AvatarButton(string name, Transform parent)
    {
        AvatarsUIsSettings button = UI<AvatarsUIsSettings>(name, parent, typeof(LayoutElement));
        button.imageAvatar = UI<Image>("Avatar", button.transform);
        button.imageBarWork = UI<Image>("BarWork", button.transform);
        button.imageBackgroundWindow = UI<Image>("Window", button.transform);
        button.imageBase = UI<Image>("Base", button.transform);
        button.lockChainImage = UI<Image>("Lock", button.transform);
        return button;
    }

    public static GameObject Clips(GameObject go, float seconds, params (string parameter, string clip)[] clips)
    {
        ClipEnds ends = go.AddComponent<ClipEnds>();
        ends.parameters = clips.Select(c => c.parameter).ToArray();
        ends.clips = clips.Select(c => c.clip).ToArray();
        ends.seconds = seconds;
        return go;
    }

    // A director's timeline of the given length, its signals raising the markers and its end.
    public static PlayableDirector Timeline(GameObject go, float seconds, UnityAction ended = null, float[] markers = null, UnityAction<int> reached = null, bool playOnStart = false)
    {
        PlayableDirector director = go.GetComponent<PlayableDirector>() ?? go.AddComponent<PlayableDirector>();
        director.playableAsset = new TimelineAsset { name = go.name, duration = seconds };
        Signals signals = go.AddComponent<Signals>();
        signals.ended = ended;
        signals.at = markers ?? new float[0];
        signals.reached = reached;
        signals.playOnStart = playOnStart;
        return director;
    }

    // A cinematic scene: its timeline plays from the start and its end does what the scene's last signal does; one
    // loaded over another scene uses that scene's camera.
    public static void Cinematic(string name, UnityAction ended, bool additive = false)
    {
        if (!additive) Go("Main Camera", null, typeof(Camera)).tag = "MainCamera";
        Timeline(Go(name + "_Timeline", null), 5, ended, playOnStart: true);
    }

    /// <summary>
    /// What a timeline's signal track does in the editor: at its markers it calls reached with the marker's number,
    /// at its end it completes the object's TimelineInGameplay and calls ended; with playOnStart the director plays
    /// as Play On Awake does. Turned off, the director stops, back at its start.
    /// </summary>
    public class Signals : MonoBehaviour
    {
        public float[] at = new float[0];
        public UnityAction<int> reached;
        public UnityAction ended;
        public bool playOnStart;
        int next;

        void Awake() => GetComponent<PlayableDirector>().stopped += director =>
        {
            next = 0;
            if (TryGetComponent(out TimelineInGameplay timeline)) timeline.OnCompleteTimeline();
            ended?.Invoke();
        };

        void Start()
        {
            if (playOnStart) GetComponent<PlayableDirector>().Play();
        }

        void Update()
        {
            PlayableDirector director = GetComponent<PlayableDirector>();
            while (director.state == PlayState.Playing && next < at.Length && director.time >= at[next]) reached(next++);
        }

        void OnDisable()
        {
            PlayableDirector director = GetComponent<PlayableDirector>();
            if (director.state == PlayState.Playing) director.Stop();
            director.time = 0;
        }
    }

    /// <summary>
    /// What an animation clip's end event does in the editor: once one of the parameters is set on the Animator,
    /// after the clip's seconds it calls OnCompleteAnimation with the clip's name on the object's animator managers,
    /// once; a trigger is consumed then.
    /// </summary>
    public class ClipEnds : MonoBehaviour
    {
        public string[] parameters;
        public string[] clips;
        public float seconds;
        int playing = -1;
        float played;

        static readonly MethodInfo complete = typeof(AnimatorManager).GetMethod("OnCompleteAnimation", BindingFlags.Instance | BindingFlags.NonPublic);

        void Update()
        {
            Animator animator = GetComponent<Animator>();
            int now = Array.FindIndex(parameters, animator.GetBool);
            if (now != playing)
            {
                playing = now;
                played = 0;
            }
            if (playing < 0 || played > seconds || (played += Time.deltaTime) < seconds) return;
            played = seconds + 1;
            string parameter = parameters[playing];
            if (animator.parameters.First(p => p.name == parameter).type == AnimatorControllerParameterType.Trigger) animator.SetBool(parameter, false);
            foreach (AnimatorManager manager in GetComponents<AnimatorManager>()) complete.Invoke(manager, new object[] { clips[playing] });
        }
    }
}
