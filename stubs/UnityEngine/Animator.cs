// Stand-in for the Unity engine: Animator with parameters, triggers and a current state per layer, moved by a small
// controller table (stand-in only) that the host gives each animator:
//   animator.controller = new AnimatorController("invisible")      // layer 0, entry state "invisible"
//       .State("invisible", tag: "INVISIBLE")                      // stays until a transition
//       .State("appear", "SHOW", length: 0.5f, next: "visible")    // after 0.5 s (x speed) goes on to "visible"
//       .On("APPEAR", "appear")                                    // trigger APPEAR, from any state (trigger consumed)
//       .On("HIDE", "invisible", from: "visible")                  // only from "visible"
//       .When("AMMO=0", "empty", from: "idle")                     // "B", "!B" (bool), "I=3", "F>0.5", "F<2" (int/float)
//       .Layer("catapult_idle");                                   // a further layer (index 1) with its own entry; later calls add to it
// Transitions are checked in order, any-state ones first; one per layer per frame. A state not declared is plain (no tag).
// Disabling the animator (or its object) puts every layer back to its entry state and clears triggers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string name, tag;
        public float length { get; internal set; }
        public bool IsName(string n) => name != null && name == n;
        public bool IsTag(string t) => tag != null && tag == t;
    }

    public sealed class AnimatorController : Object
    {
        internal sealed class St { public string name, tag, next; public float length; }
        internal sealed class Tr { public string from, to, trigger, when; }
        internal sealed class Ly { public string entry; public List<St> states = new List<St>(); public List<Tr> trans = new List<Tr>(); }
        internal readonly List<Ly> layers = new List<Ly>();

        public AnimatorController(string entry) => Layer(entry);
        public AnimatorController Layer(string entry) { layers.Add(new Ly { entry = entry }); return this; }
        public AnimatorController State(string name, string tag = null, float length = 0, string next = null)
        {
            layers.Last().states.Add(new St { name = name, tag = tag, length = length, next = next });
            return this;
        }
        public AnimatorController On(string trigger, string to, string from = null, string when = null) => Add(new Tr { trigger = trigger, to = to, from = from, when = when });
        public AnimatorController When(string condition, string to, string from = null) => Add(new Tr { when = condition, to = to, from = from });
        AnimatorController Add(Tr t) { layers.Last().trans.Add(t); return this; }

        internal St Find(int layer, string name) => layers[layer].states.FirstOrDefault(s => s.name == name) ?? new St { name = name };
    }

    public sealed class Animator : Behaviour
    {
        AnimatorController ctl;
        [NonSerialized] AnimatorController.St[] cur;
        [NonSerialized] float[] time;
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly HashSet<string> triggers = new HashSet<string>();

        public float speed { get; set; } = 1;
        /// <summary>Stand-in only: the state table; setting it enters each layer's entry state.</summary>
        public AnimatorController controller { get => ctl; set { ctl = value; cur = null; } }

        public void SetTrigger(string n) => triggers.Add(n);
        public void ResetTrigger(string n) => triggers.Remove(n);
        public void SetBool(string n, bool v) => bools[n] = v;
        public bool GetBool(string n) => bools.TryGetValue(n, out var v) && v;
        public void SetInteger(string n, int v) => ints[n] = v;
        public int GetInteger(string n) => ints.TryGetValue(n, out var v) ? v : 0;
        public void SetFloat(string n, float v) => floats[n] = v;
        public float GetFloat(string n) => floats.TryGetValue(n, out var v) ? v : 0;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            Init();
            if (ctl == null) return layer == 0 ? new AnimatorStateInfo { name = "", tag = "" } : default;
            if (layer < 0 || layer >= cur.Length) return default;
            var s = cur[layer];
            return new AnimatorStateInfo { name = s.name, tag = s.tag ?? "", length = s.length };
        }

        void Init()
        {
            if (ctl == null || cur != null) return;
            cur = ctl.layers.Select((l, i) => ctl.Find(i, l.entry)).ToArray();
            time = new float[cur.Length];
        }

        void Enter(int layer, string state) { cur[layer] = ctl.Find(layer, state); time[layer] = 0; }

        internal override void EngineOnDisable() { cur = null; triggers.Clear(); }

        internal override void EngineTick(float dt, float unscaledDt)
        {
            Init();
            if (ctl == null) return;
            for (int i = 0; i < cur.Length; i++)
            {
                time[i] += dt * speed;
                var s = cur[i];
                var tr = ctl.layers[i].trans.Where(t => t.from == null).Concat(ctl.layers[i].trans.Where(t => t.from == s.name))
                    .FirstOrDefault(t => (t.from != null || t.to != s.name || t.trigger != null) && (t.trigger == null || triggers.Contains(t.trigger)) && Holds(t.when));
                if (tr != null)
                {
                    if (tr.trigger != null) triggers.Remove(tr.trigger);
                    Enter(i, tr.to);
                }
                else if (s.next != null && time[i] >= s.length) Enter(i, s.next);
            }
        }

        bool Holds(string c)
        {
            if (string.IsNullOrEmpty(c)) return true;
            if (c[0] == '!') return !GetBool(c.Substring(1));
            int k = c.IndexOfAny(new[] { '=', '<', '>' });
            if (k < 0) return GetBool(c);
            string n = c.Substring(0, k);
            float v = ints.TryGetValue(n, out var iv) ? iv : GetFloat(n), x = float.Parse(c.Substring(k + 1), CultureInfo.InvariantCulture);
            return c[k] == '=' ? v == x : c[k] == '<' ? v < x : v > x;
        }
    }
}
