// Stand-in for the iTween tweening library, written from its callers: MoveTo with a Hash of "x",
// "y", "time", "oncomplete" and "oncompleteparams" moves the object's position evenly over the
// time, then sends the oncomplete message to the object.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	Vector3 from, to;
	float startedAt, duration;
	string oncomplete;
	object oncompleteparams;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int n = 0; n + 1 < args.Length; n += 2) table[args[n]] = args[n + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		// A new move on the same object replaces the one under way.
		foreach (iTween old in target.GetComponents<iTween>()) Destroy(old);
		iTween tween = target.AddComponent<iTween>();
		tween.from = target.transform.position;
		tween.to = tween.from;
		if (args.Contains("x")) tween.to.x = System.Convert.ToSingle(args["x"]);
		if (args.Contains("y")) tween.to.y = System.Convert.ToSingle(args["y"]);
		tween.duration = args.Contains("time") ? System.Convert.ToSingle(args["time"]) : 1f;
		tween.startedAt = Time.time;
		tween.oncomplete = args["oncomplete"] as string;
		tween.oncompleteparams = args["oncompleteparams"];
	}

	void Update()
	{
		float t = duration > 0 ? (Time.time - startedAt) / duration : 1;
		transform.position = Vector3.Lerp(from, to, t);
		if (t < 1) return;
		Destroy(this);
		if (oncomplete != null) gameObject.SendMessage(oncomplete, oncompleteparams, SendMessageOptions.DontRequireReceiver);
	}
}
