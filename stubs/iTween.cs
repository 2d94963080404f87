// Stand-in for iTween, the tweening library the game's MakScript calls, which can't be had here.
// Each call adds an iTween component that moves or scales its object over `time` after `delay`,
// then sends `oncomplete` to the object, as iTween does.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	bool _scale;
	bool _from;
	Vector3 _start;
	Vector3 _end;
	float _time;
	float _delay;
	float _elapsed;
	string _oncomplete;
	bool _running;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, false, false); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, true, false); }
	public static void MoveFrom(GameObject target, Vector3 position, float time) { Launch(target, Hash("position", position, "time", time), false, true); }

	static void Launch(GameObject target, Hashtable args, bool scale, bool from)
	{
		iTween tween = target.AddComponent<iTween>();
		tween._scale = scale;
		tween._from = from;
		tween._end = (Vector3)(args[scale ? "scale" : "position"] ?? Vector3.zero);
		tween._time = args["time"] is float t ? t : 1f;
		tween._delay = args["delay"] is float d ? d : 0f;
		tween._oncomplete = args["oncomplete"] as string;
		if (from) {
			tween._start = tween._end;
			tween._end = target.transform.position;
			target.transform.position = tween._start;
			tween._running = true;
		}
	}

	void Update()
	{
		if (!_running) {
			_delay -= Time.deltaTime;
			if (_delay > 0f) return;
			_running = true;
			_start = _scale ? transform.localScale : transform.position;
		}
		_elapsed += Time.deltaTime;
		Vector3 now = Vector3.Lerp(_start, _end, _time <= 0f ? 1f : _elapsed / _time);
		if (_scale) transform.localScale = now;
		else transform.position = now;
		if (_elapsed >= _time) {
			Destroy(this);
			if (_oncomplete != null) gameObject.SendMessage(_oncomplete);
		}
	}
}
