// Stand-in for the Unity engine: EngineHost, the stand-in's own handle for the player (scenes, frames, input).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static void RegisterScene(string name, Action build)
        {
            EngineCore.s_scenes[name] = build;
        }

        /// <summary>
        /// Builds the scene now, as the app start does; Awake and OnEnable follow, Start comes with
        /// the first Step.
        /// </summary>
        public static void LoadFirstScene(string name)
        {
            EngineCore.Build(name);
        }

        /// <summary>
        /// One frame of Time.fixedDeltaTime (0.02 s).
        /// </summary>
        public static void Step()
        {
            EngineCore.s_frame++;
            Input.BeginFrame();

            // 1. Starts
            EngineCore.RunStarts();

            // 2. physics: triggers, then WaitForFixedUpdate
            TriggerWorld.Step();
            CoroutineRunner.ResumeFixed();

            // 3. input
            if (Input.PressedThisFrame)
                TriggerWorld.MouseDown(Input.mousePosition);

            // 4. Update, coroutines (null, WaitForSeconds, Coroutine, WWW), Invoke timers
            EngineCore.RunUpdates();
            CoroutineRunner.ResumeUpdate();
            CoroutineRunner.RunInvokes();

            // 5. tweens
            DG.Tweening.DOTween.EngineStep(Time.deltaTime);

            // 6. end of frame: WaitForEndOfFrame, Destroy, scene load
            CoroutineRunner.ResumeEndOfFrame();
            EngineCore.ProcessDestroys();
            EngineCore.LoadPendingScene();
            CoroutineRunner.Compact();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / (double)Time.fixedDeltaTime);
            for (int i = 0; i < frames; i++)
                Step();
        }

        public static string ActiveScene { get { return EngineCore.s_activeScene; } }

        /// <summary>
        /// Makes go and its children an asset to Instantiate: no script messages, not in the scene,
        /// never destroyed by scene loads, not found by Find. Call it in the builder, before the
        /// scene's messages run.
        /// </summary>
        public static void MarkPrefab(GameObject go)
        {
            EngineCore.MarkPrefab(go);
        }

        public static void SetPointer(Vector3 position, bool down)
        {
            Input.SetPointer(position, down);
        }

        public static void PressKey(KeyCode key)
        {
            Input.PressKey(key);
        }

        /// <summary>
        /// Live scene objects, DontDestroyOnLoad ones included, in creation order.
        /// </summary>
        public static IEnumerable<GameObject> Objects
        {
            get { return EngineCore.s_objects.FindAll(o => !o.m_destroyed); }
        }
    }
}
