// Stand-in for the Unity engine (UnityEngine.Animator, UnityEngine.AnimatorStateInfo): plain headless version for this project.
// Nothing animates: the last state played is reported as current and already finished (normalizedTime 1).
// Before any Play, and after a trigger or bool parameter is set (a transition to a state not known headless),
// the current state has hash 0 and is finished too.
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

        public float speed = 1f;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            stateName = stateName ?? "";
            int dot = stateName.LastIndexOf('.');
            string shortName = dot >= 0 ? stateName.Substring(dot + 1) : stateName;
            string fullPath = dot >= 0 ? stateName : BaseLayer + stateName;
            currentFullPath = StringToHash(fullPath);
            currentName = StringToHash(shortName);
        }

        // A hash may be of the full path or of the short name; it is reported back as both.
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            currentFullPath = stateNameHash;
            currentName = stateNameHash;
        }

        private void EnterUnknownState()
        {
            currentFullPath = 0;
            currentName = 0;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo(currentFullPath, currentName, 1f);

        public void SetTrigger(string name) => EnterUnknownState();

        public void SetBool(string name, bool value)
        {
            bools[name ?? ""] = value;
            EnterUnknownState();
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
