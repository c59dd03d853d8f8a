// Stand-in for the Unity engine: Animator with host-bound states, Animation, AnimationEvent
using System.Collections.Generic;

namespace UnityEngine
{
	[System.Serializable]
	public class AnimationEvent
	{
		public string functionName = "";
		public string stringParameter = "";
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
	}

	/// <summary>
	/// Carries no data here, so behaviours cannot read a state's time or length as they can from
	/// Unity's `AnimatorStateInfo`.
	/// </summary>
	public struct AnimatorStateInfo { }

	public abstract class StateMachineBehaviour : Object
	{
		public virtual void OnStateEnter(Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex) { }
		public virtual void OnStateExit(Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex) { }
	}

	public class Animator : Behaviour
	{
		[System.Serializable]
		class Binding
		{
			public string parameter, state;
			public object value;
			public float length;
			public StateMachineBehaviour[] behaviours;
			public AnimationEvent[] events;
		}

		Dictionary<string, object> parameters = new Dictionary<string, object>();
		HashSet<string> triggers = new HashSet<string>();
		List<Binding> bindings = new List<Binding>();
		Binding current;
		float stateTime;

		public void Bind(string _parameter, object _value, string _state, float _length, StateMachineBehaviour[] _behaviours, params AnimationEvent[] _events)
		{
			bindings.Add(new Binding { parameter = _parameter, value = _value, state = _state, length = _length,
				behaviours = _behaviours ?? new StateMachineBehaviour[0], events = _events ?? new AnimationEvent[0] });
		}

		public void SetTrigger(string _name)
		{
			triggers.Add(_name);
			if (isActiveAndEnabled)
				CheckTriggers();
		}
		public void SetBool(string _name, bool _value) { Set(_name, _value); }
		public void SetInteger(string _name, int _value) { Set(_name, _value); }
		public void SetFloat(string _name, float _value) { Set(_name, _value); }
		public bool GetBool(string _name) { object v; return parameters.TryGetValue(_name, out v) && v is bool b && b; }

		void Set(string _name, object _value)
		{
			object old;
			bool changed = !parameters.TryGetValue(_name, out old) || !old.Equals(_value);
			parameters[_name] = _value;
			if (!isActiveAndEnabled)
				return;
			// as a controller's transition on a condition: a set enters the bound state unless it is playing already
			foreach (Binding b in bindings)
				if (b.parameter == _name && Same(b.value, _value))
				{
					if (changed || current != b)
						Enter(b);
					return;
				}
		}

		static bool Same(object _a, object _b)
		{
			return System.Convert.ToString(_a, System.Globalization.CultureInfo.InvariantCulture) == System.Convert.ToString(_b, System.Globalization.CultureInfo.InvariantCulture);
		}

		void CheckTriggers()
		{
			foreach (Binding b in bindings)
				if (triggers.Contains(b.parameter) && (b.value == null || b.value is bool v && v))
				{
					triggers.Remove(b.parameter);
					Enter(b);
					return;
				}
		}

		void Exit()
		{
			Binding b = current;
			current = null;
			if (b != null)
				foreach (StateMachineBehaviour s in b.behaviours)
					s.OnStateExit(this, new AnimatorStateInfo(), 0);
		}

		void Enter(Binding _b)
		{
			Exit();
			current = _b;
			stateTime = 0;
			foreach (StateMachineBehaviour s in _b.behaviours)
				s.OnStateEnter(this, new AnimatorStateInfo(), 0);
		}

		internal override void Advance(float _dt)
		{
			CheckTriggers();
			Binding b = current;
			if (b == null)
				return;
			stateTime += _dt;
			if (stateTime < b.length)
				return;
			// All bound events fire together once the state's length has passed, and then the
			// state is left. In Unity, each animation event fires at its own time in the clip, and
			// a state stays until a transition leaves it.
			foreach (AnimationEvent ev in b.events)
				gameObject.SendMessage(ev.functionName, ev, SendMessageOptions.DontRequireReceiver);
			if (current == b)
				Exit();
		}
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		float playTime;
		bool playing;

		public bool isPlaying { get { return playing; } }
		public bool Play() { playing = clip != null; playTime = 0; return playing; }
		public void Stop() { playing = false; }

		internal override void Advance(float _dt)
		{
			if (!playing)
				return;
			playTime += _dt;
			// Playback always stops at the clip's end, whereas Unity's `Animation` keeps playing a
			// clip whose wrap mode loops.
			if (playTime >= clip.length)
				playing = false;
		}
	}
}
