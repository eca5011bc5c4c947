// The stand-in's interface for the host program and the tests: registries, stepping the frame loop, input, and what the inspector does.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityStandIn
{
    public static class Host
    {
        public static float FrameSeconds = 1f / 60f;
        public static TextWriter Log = Console.Error;
        public static bool QuitRequested;
        public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static Vector3 MousePosition;

        // Raised by Reset so that static stand-ins (LeanTween...) clear their state.
        public static event Action Resetting;
        // Raised once per frame after Update and the StandInTicks, before LateUpdate.
        public static event Action Tick;

        internal static void RaiseTick() => Tick?.Invoke();

        // Destroys every object and scene; clears the registries, time, input and pending loads; reloads PlayerPrefs from its file.
        public static void Reset()
        {
            Loop.Reset();
            SceneManager.Reset();
            Resources.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
            MousePosition = Vector3.zero;
            Cursor.visible = true;
            Screen.SetResolution(1920, 1080, true);
            QuitRequested = false;
            Resetting?.Invoke();
        }

        // Built on first use as an asset: in no scene, no messages; Resources.Load returns it and Instantiate makes live copies.
        public static void RegisterPrefab(string resourcesPath, Func<GameObject> build) => Resources.prefabs[resourcesPath] = build;

        // The build index is the registration order; loading the scene runs build as Build does.
        public static void RegisterScene(string name, Action build) => SceneManager.Register(name, build);

        // Runs build with waking deferred, then Awake and OnEnable run for what it made, in creation order; Start comes before its first Update.
        public static T Build<T>(Func<T> build) => Loop.Deferred(null, build);

        // What the inspector does: sets a (private) serialized field, searching base classes.
        public static T SetField<T>(T target, string field, object value)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, all) ?? t.GetField("<" + field + ">k__BackingField", all);
                if (f == null) continue;
                Type type = f.FieldType;
                if (value != null && !type.IsInstanceOfType(value))
                    value = value is IConvertible && (type.IsPrimitive || type.IsEnum) ? Convert.ChangeType(value, type.IsEnum ? Enum.GetUnderlyingType(type) : type)
                        : value is IEnumerable items && type.IsGenericType ? Activator.CreateInstance(type, items) : value;
                f.SetValue(target, value);
                return target;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Loop.Frame();
        }

        public static void StepSeconds(float seconds) => Step((int)Math.Ceiling(seconds / FrameSeconds - 1e-4));

        public static bool StepUntil(Func<bool> condition, int maxFrames = 10000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Loop.Frame();
            }
            return condition();
        }

        // GetKeyDown (or GetKeyUp) is true during the next frame only; GetKey while held.
        public static void Press(KeyCode key) => Input.Press(key);
        public static void Release(KeyCode key) => Input.Release(key);
    }
}
