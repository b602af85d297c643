// Stand-in for Unity's Animator: no controller asset runs; it remembers its bool and trigger parameters and the
// state last played, whose info reports a state length (1 s unless the host sets StateLength).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> _names = new Dictionary<int, string>();

        Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        int _shortNameHash;
        int _fullPathHash;

        public bool keepAnimatorControllerStateOnDisable { get; set; }

        /// <summary>The length in seconds that the state info reports for every state.</summary>
        internal float StateLength { get; set; } = 1f;

        /// <summary>Unity's name hash (CRC-32 of the name); the name is remembered so Play(hash) knows the state.</summary>
        public static int StringToHash(string name)
        {
            var crc = 0xFFFFFFFFu;
            foreach (var b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (var k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            var hash = (int)~crc;
            lock (_names) _names[hash] = name;
            return hash;
        }

        public void SetTrigger(string name) => _bools[name] = true;

        public void ResetTrigger(string name) => _bools[name] = false;

        public void SetBool(string name, bool value) => _bools[name] = value;

        /// <summary>A bool parameter's value; for a trigger, whether it is set.</summary>
        public bool GetBool(string name) => _bools.TryGetValue(name, out var value) && value;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) =>
            Play(StringToHash(stateName), layer, normalizedTime);

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            var same = stateNameHash == _shortNameHash || stateNameHash == _fullPathHash;
            if (!same)
            {
                string name;
                lock (_names) _names.TryGetValue(stateNameHash, out name);
                if (name == null)
                {
                    _shortNameHash = _fullPathHash = stateNameHash;
                }
                else
                {
                    var dot = name.LastIndexOf('.');
                    _shortNameHash = StringToHash(name.Substring(dot + 1));
                    _fullPathHash = dot < 0 ? StringToHash("Base Layer." + name) : stateNameHash;
                }
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo(_shortNameHash, _fullPathHash, StateLength);
    }

    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(int shortNameHash, int fullPathHash, float length)
        {
            this.shortNameHash = shortNameHash;
            this.fullPathHash = fullPathHash;
            this.length = length;
        }

        public int shortNameHash { get; }

        public int fullPathHash { get; }

        public float length { get; }
    }
}
