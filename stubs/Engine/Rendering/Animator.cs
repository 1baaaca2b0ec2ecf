// Stand-in for the Unity engine (UnityEngine.Animator, UnityEngine.AnimatorStateInfo): plain headless version for this project.
// Nothing animates: the last state played is reported as current and already finished (normalizedTime 1), unless the
// scene table gave the Animator a time per state (EngineHost.SetAnimatorSeconds): then a state's normalizedTime runs from
// 0 to 1 over that many seconds from when it is entered (the state it starts in: from the first look at it).
// Before any Play, and after a trigger or bool parameter is set (a transition to a state not known headless),
// the current state has hash 0 and is finished too. An Animator whose controller states the scene table gave
// (EngineHost.SetAnimatorStates: the controller's exit-time transitions, in order) goes on by itself from the
// state played to the next one each frame, up to the last; parameters then leave it on that path. A trigger set, or a
// bool set true, whose transition the scene table gave (EngineHost.SetAnimatorTransitions) plays the state it leads to.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly int m_FullPath;
        private readonly int m_Name;
        private readonly float m_NormalizedTime;

        public AnimatorStateInfo(int fullPathHash, int shortNameHash, float normalizedTime)
        {
            m_FullPath = fullPathHash;
            m_Name = shortNameHash;
            m_NormalizedTime = normalizedTime;
        }

        public int fullPathHash => m_FullPath;
        public int shortNameHash => m_Name;
        public float normalizedTime => m_NormalizedTime;
        public float length => 0f;

        // True for the state's full path ("Base Layer.Name") or its short name.
        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == m_FullPath || hash == m_Name;
        }
    }

    public class Animator : Behaviour
    {
        private const string BaseLayer = "Base Layer.";

        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private int currentFullPath;
        private int currentName;

        // The controller's states in transition order (short names of the base layer), the one current (-1: none
        // of them) and the frame it was entered.
        [SerializeField] internal string[] stateChain = new string[0];
        private int chainIndex = -1;
        private int chainFrame;

        // The controller's transitions on parameters: parameter name, then the short name of the state it leads to.
        [SerializeField] internal string[] parameterStates = new string[0];

        public float speed = 1f;

        // Seconds a state plays (0: each state is finished at once), and when the current one began (-1: not yet looked at).
        [SerializeField] internal float stateSeconds;
        private float stateStart = -1f;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            stateName = stateName ?? "";
            int dot = stateName.LastIndexOf('.');
            string shortName = dot >= 0 ? stateName.Substring(dot + 1) : stateName;
            string fullPath = dot >= 0 ? stateName : BaseLayer + stateName;
            currentFullPath = StringToHash(fullPath);
            currentName = StringToHash(shortName);
            EnterChain(Array.IndexOf(stateChain, shortName));
        }

        // A hash may be of the full path or of the short name; it is reported back as both.
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            currentFullPath = stateNameHash;
            currentName = stateNameHash;
            EnterChain(Array.FindIndex(stateChain, s => StringToHash(BaseLayer + s) == stateNameHash || StringToHash(s) == stateNameHash));
        }

        private void EnterChain(int index)
        {
            chainIndex = index;
            chainFrame = Time.frameCount;
            stateStart = Time.time;
            if (index >= 0)
            {
                currentFullPath = StringToHash(BaseLayer + stateChain[index]);
                currentName = StringToHash(stateChain[index]);
            }
        }

        // One state further along the chain for each frame since the current one was entered.
        private void FollowChain()
        {
            if (chainIndex < 0)
            {
                return;
            }
            int index = Math.Min(stateChain.Length - 1, chainIndex + (Time.frameCount - chainFrame));
            if (index != chainIndex)
            {
                int entered = chainFrame + (index - chainIndex);
                EnterChain(index);
                chainFrame = entered;
            }
        }

        private void EnterUnknownState()
        {
            if (chainIndex >= 0)
            {
                return;
            }
            currentFullPath = 0;
            currentName = 0;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            FollowChain();
            if (stateSeconds <= 0f)
            {
                return new AnimatorStateInfo(currentFullPath, currentName, 1f);
            }
            if (stateStart < 0f)
            {
                stateStart = Time.time;
            }
            return new AnimatorStateInfo(currentFullPath, currentName, Math.Min(1f, (Time.time - stateStart) / stateSeconds));
        }

        public void SetTrigger(string name)
        {
            if (!EnterParameterState(name))
            {
                EnterUnknownState();
            }
        }

        public void SetBool(string name, bool value)
        {
            bools[name ?? ""] = value;
            if (!value || !EnterParameterState(name))
            {
                EnterUnknownState();
            }
        }

        // Plays the state a transition on that parameter leads to; false when the controller has none.
        private bool EnterParameterState(string name)
        {
            for (int i = 0; i + 1 < parameterStates.Length; i += 2)
            {
                if (parameterStates[i] == name)
                {
                    Play(parameterStates[i + 1]);
                    return true;
                }
            }
            return false;
        }

        public bool GetBool(string name) => bools.TryGetValue(name ?? "", out bool value) && value;

        // CRC-32 of the UTF-8 name, as a stable id for a state or parameter name.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return (int)~crc;
        }
    }

    public sealed class Animation : Behaviour
    {
        public bool isPlaying => false;
    }
}
