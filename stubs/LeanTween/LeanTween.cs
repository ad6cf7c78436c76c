// Small working replacement of LeanTween (the tweening library), written from the game's calls in src/.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This stub's enum holds only these easings, while LeanTween's own LeanTweenType has more, such as
/// easeInOutQuad, easeOutBounce and punch, and also the loop modes once, clamp and pingPong.
/// </summary>
public enum LeanTweenType { linear, easeInQuad, easeOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInSine, easeInOutSine, easeOutBack, easeOutElastic, easeInOutBounce, easeShake }

// One tween. Its start values are taken when it starts (after its delay); apply(r) sets the eased ratio r.
public class LTDescr
{
	enum Loop { None, Clamp, PingPong }

	static int lastId;

	public int id { get; private set; }
	internal GameObject obj;
	internal bool dead;
	internal Vector3 from, to;
	internal Color fromColor, toColor;
	internal Action begin;               // takes the start values
	internal Action<float> apply;        // sets the value for an eased ratio
	internal Action<float> onUpdateFloat;
	internal Action<Vector2> onUpdateVector2;
	internal Action<Color> onUpdateColor;
	float time, delay, passed;
	bool started, unscaled;
	LeanTweenType ease;
	Loop loop;
	int loopCount;                       // -1: forever; n > 0: n cycles (ping-pong: n back-and-forths)
	Action onStart, onComplete;
	Action<object> onCompleteObject;
	object onCompleteParam;

	internal LTDescr(GameObject obj, float time)
	{
		id = ++lastId;
		this.obj = obj;
		this.time = time;
	}

	public LTDescr setDelay(float delay) { this.delay = delay; return this; }
	public LTDescr setEase(LeanTweenType ease) { this.ease = ease; return this; }
	public LTDescr setIgnoreTimeScale(bool ignore) { unscaled = ignore; return this; }
	public LTDescr setLoopClamp() { loop = Loop.Clamp; if (loopCount == 0) loopCount = -1; return this; }
	public LTDescr setLoopPingPong(int count = -1) { loop = Loop.PingPong; loopCount = count == 0 ? -1 : count; return this; }
	public LTDescr setRepeat(int count) { if (loop == Loop.None) loop = Loop.Clamp; loopCount = count == 0 ? 1 : count; return this; }
	public LTDescr setOnStart(Action onStart) { this.onStart = onStart; return this; }
	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
	public LTDescr setOnComplete(Action<object> onComplete) { onCompleteObject = onComplete; return this; }
	public LTDescr setOnCompleteParam(object param) { onCompleteParam = param; return this; }
	public LTDescr setOnUpdate(Action<float> onUpdate) { onUpdateFloat = onUpdate; return this; }
	public LTDescr setOnUpdate(Action<Color> onUpdate) { onUpdateColor = onUpdate; return this; }
	public LTDescr setOnUpdate(Action<Vector2> onUpdate, object param = null) { onUpdateVector2 = onUpdate; return this; }
	public LTDescr setTo(Vector3 to) { this.to = to; return this; }

	// Advances the tween; returns true when it has finished (then the caller runs Complete).
	internal bool Tick()
	{
		float dt = unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!started)
		{
			delay -= dt;
			if (delay > 0f) return false;
			dt = -delay;
			started = true;
			if (begin != null) begin();
			if (onStart != null) onStart();
			if (dead || obj == null) return false;
		}
		passed += dt;
		float phase;
		bool done;
		if (time <= 0f) { done = loop == Loop.None || loopCount > 0; phase = loop == Loop.PingPong ? 0f : 1f; }
		else if (loop == Loop.None) { done = passed >= time - 1e-5f; phase = Mathf.Min(passed / time, 1f); }
		else if (loop == Loop.Clamp) { done = loopCount > 0 && passed >= time * loopCount - 1e-5f; phase = done ? 1f : (passed % time) / time; }
		else
		{
			done = loopCount > 0 && passed >= 2f * time * loopCount - 1e-5f;
			float q = (passed % (2f * time)) / time;
			phase = done ? 0f : q <= 1f ? q : 2f - q;
		}
		if (apply != null) apply(Ease(ease, phase));
		return done;
	}

	internal void Complete()
	{
		if (onComplete != null) onComplete();
		if (onCompleteObject != null) onCompleteObject(onCompleteParam);
	}

	static float Ease(LeanTweenType type, float t)
	{
		const float c1 = 1.70158f;
		switch (type)
		{
			case LeanTweenType.easeInQuad: return t * t;
			case LeanTweenType.easeOutQuad: return 1f - (1f - t) * (1f - t);
			case LeanTweenType.easeInCubic: return t * t * t;
			case LeanTweenType.easeOutCubic: return 1f - Mathf.Pow(1f - t, 3f);
			case LeanTweenType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f;
			case LeanTweenType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case LeanTweenType.easeInOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
			case LeanTweenType.easeOutBack: return 1f + (c1 + 1f) * Mathf.Pow(t - 1f, 3f) + c1 * Mathf.Pow(t - 1f, 2f);
			case LeanTweenType.easeOutElastic:
				return t <= 0f ? 0f : t >= 1f ? 1f : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
			case LeanTweenType.easeInOutBounce: return t < 0.5f ? (1f - Bounce(1f - 2f * t)) / 2f : (1f + Bounce(2f * t - 1f)) / 2f;
			case LeanTweenType.easeShake: return Mathf.Sin(2f * Mathf.PI * t); // one swing each way, back to the start
			default: return t;
		}
	}

	static float Bounce(float t)
	{
		const float n = 7.5625f, d = 2.75f;
		if (t < 1f / d) return n * t * t;
		if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
		if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
		t -= 2.625f / d; return n * t * t + 0.984375f;
	}
}

public class LeanTween : MonoBehaviour
{
	static LeanTween runner;
	static List<LTDescr> tweens = new List<LTDescr>();

	// The hidden runner object's Update ticks every tween once a frame.
	void Update()
	{
		foreach (LTDescr t in tweens.ToArray())
		{
			if (t.dead) continue;
			if (t.obj == null) { Remove(t); continue; }
			if (t.Tick()) { Remove(t); t.Complete(); }
		}
	}

	static void Remove(LTDescr t) { t.dead = true; tweens.Remove(t); }

	static LTDescr Add(GameObject obj, float time, Action begin, Action<LTDescr, float> apply)
	{
		if (runner == null || runner.gameObject == null)
		{
			tweens.Clear();
			GameObject go = new GameObject("~LeanTween");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<LeanTween>();
		}
		LTDescr d = new LTDescr(obj, time);
		d.begin = begin;
		d.apply = r => apply(d, r);
		tweens.Add(d);
		return d;
	}

	static GameObject Of(Component c) { return c == null ? null : c.gameObject; }
	static Transform Tr(GameObject go) { return go == null ? null : go.transform; }
	static float L(float a, float b, float r) { return a + (b - a) * r; }
	static Vector3 L(Vector3 a, Vector3 b, float r) { return new Vector3(L(a.x, b.x, r), L(a.y, b.y, r), L(a.z, b.z, r)); }
	static Color L(Color a, Color b, float r) { return new Color(L(a.r, b.r, r), L(a.g, b.g, r), L(a.b, b.b, r), L(a.a, b.a, r)); }

	// From-angles: the current angle or that minus 360, whichever is nearer the target.
	static float Near(float angle, float to) { angle = ((angle % 360f) + 360f) % 360f; return Mathf.Abs(angle - 360f - to) < Mathf.Abs(angle - to) ? angle - 360f : angle; }
	static Vector3 Near(Vector3 a, Vector3 to) { return new Vector3(Near(a.x, to.x), Near(a.y, to.y), Near(a.z, to.z)); }

	// Colour: the object's Graphic (Image, Text, TMP text), else its SpriteRenderer.
	static Color GetColor(GameObject go)
	{
		Graphic g = go.GetComponent<Graphic>();
		if (g != null) return g.color;
		SpriteRenderer s = go.GetComponent<SpriteRenderer>();
		return s != null ? s.color : Color.white;
	}

	/// <summary>
	/// Only a Graphic or a SpriteRenderer is coloured here. On an object with neither, colour and
	/// alpha tweens change nothing, and GetColor reads white, while LeanTween also tweens a
	/// Renderer's material colour.
	/// </summary>
	static void SetColor(GameObject go, Color c)
	{
		Graphic g = go.GetComponent<Graphic>();
		if (g != null) { g.color = c; return; }
		SpriteRenderer s = go.GetComponent<SpriteRenderer>();
		if (s != null) s.color = c;
	}

	static LTDescr Vector(Transform tr, Vector3 to, float time, Func<Transform, Vector3> get, Action<Transform, Vector3> set)
	{
		LTDescr d = null;
		d = Add(Of(tr), time, () => d.from = get(tr), (t, r) => set(tr, L(t.from, t.to, r)));
		d.to = to;
		return d;
	}

	static LTDescr Angles(GameObject go, Vector3 to, float time, bool local)
	{
		LTDescr d = null;
		d = Add(go, time, () => d.from = Near(local ? go.transform.localEulerAngles : go.transform.eulerAngles, d.to), (t, r) =>
		{
			if (local) go.transform.localEulerAngles = L(t.from, t.to, r); else go.transform.eulerAngles = L(t.from, t.to, r);
		});
		d.to = to;
		return d;
	}

	static LTDescr Alpha(GameObject go, float to, float time)
	{
		LTDescr d = null;
		d = Add(go, time, () => d.from = new Vector3(GetColor(go).a, 0f, 0f), (t, r) =>
		{
			Color c = GetColor(go);
			SetColor(go, new Color(c.r, c.g, c.b, L(t.from.x, t.to.x, r)));
		});
		d.to = new Vector3(to, 0f, 0f);
		return d;
	}

	public static LTDescr alpha(GameObject gameObject, float to, float time) { return Alpha(gameObject, to, time); }
	public static LTDescr alpha(RectTransform rectTransform, float to, float time) { return Alpha(Of(rectTransform), to, time); }
	public static LTDescr textAlpha(RectTransform rectTransform, float to, float time) { return Alpha(Of(rectTransform), to, time); }

	public static LTDescr color(GameObject gameObject, Color to, float time)
	{
		LTDescr d = null;
		d = Add(gameObject, time, () => d.fromColor = GetColor(gameObject), (t, r) => SetColor(gameObject, L(t.fromColor, t.toColor, r)));
		d.toColor = to;
		return d;
	}
	public static LTDescr color(RectTransform rectTransform, Color to, float time) { return color(Of(rectTransform), to, time); }

	public static LTDescr move(GameObject gameObject, Vector3 to, float time) { return Vector(Tr(gameObject), to, time, tr => tr.position, (tr, v) => tr.position = v); }
	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time) { return Vector(Tr(gameObject), to, time, tr => tr.localPosition, (tr, v) => tr.localPosition = v); }
	public static LTDescr moveX(GameObject gameObject, float to, float time)
	{
		return Vector(Tr(gameObject), new Vector3(to, 0f, 0f), time, tr => tr.position, (tr, v) => tr.position = new Vector3(v.x, tr.position.y, tr.position.z));
	}
	public static LTDescr moveY(GameObject gameObject, float to, float time)
	{
		return Vector(Tr(gameObject), new Vector3(0f, to, 0f), time, tr => tr.position, (tr, v) => tr.position = new Vector3(tr.position.x, v.y, tr.position.z));
	}

	// RectTransform moves tween the anchoredPosition.
	static Vector3 Anchored(Transform tr) { Vector2 p = ((RectTransform)tr).anchoredPosition; return new Vector3(p.x, p.y, 0f); }
	/// <summary>
	/// The target's z is dropped and only anchoredPosition is tweened here, while LeanTween moves a
	/// RectTransform's anchoredPosition3D.
	/// </summary>
	public static LTDescr move(RectTransform rectTransform, Vector3 to, float time)
	{
		return Vector(rectTransform, to, time, Anchored, (tr, v) => ((RectTransform)tr).anchoredPosition = new Vector2(v.x, v.y));
	}
	public static LTDescr moveX(RectTransform rectTransform, float to, float time)
	{
		return Vector(rectTransform, new Vector3(to, 0f, 0f), time, Anchored, (tr, v) => ((RectTransform)tr).anchoredPosition = new Vector2(v.x, ((RectTransform)tr).anchoredPosition.y));
	}
	public static LTDescr moveY(RectTransform rectTransform, float to, float time)
	{
		return Vector(rectTransform, new Vector3(0f, to, 0f), time, Anchored, (tr, v) => ((RectTransform)tr).anchoredPosition = new Vector2(((RectTransform)tr).anchoredPosition.x, v.y));
	}

	public static LTDescr rotate(GameObject gameObject, Vector3 to, float time) { return Angles(gameObject, to, time, false); }
	public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time) { return Angles(gameObject, to, time, true); }
	public static LTDescr rotateZ(GameObject gameObject, float to, float time)
	{
		LTDescr d = null;
		GameObject go = gameObject;
		d = Add(go, time, () => d.from = new Vector3(0f, 0f, Near(go.transform.eulerAngles.z, d.to.z)), (t, r) =>
		{
			Vector3 e = go.transform.eulerAngles;
			go.transform.eulerAngles = new Vector3(e.x, e.y, L(t.from.z, t.to.z, r));
		});
		d.to = new Vector3(0f, 0f, to);
		return d;
	}
	// Turns the RectTransform by the angle (about z) from where it is.
	public static LTDescr rotate(RectTransform rectTransform, float angle, float time)
	{
		LTDescr d = null;
		RectTransform tr = rectTransform;
		d = Add(Of(tr), time, () => d.from = tr.eulerAngles, (t, r) => tr.eulerAngles = new Vector3(t.from.x, t.from.y, t.from.z + t.to.z * r));
		d.to = new Vector3(0f, 0f, angle);
		return d;
	}
	// Turns by the angle about the local axis from the start angles; the angle is the target's x (setTo changes it).
	public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float angle, float time)
	{
		LTDescr d = null;
		GameObject go = gameObject;
		d = Add(go, time, () => d.from = go.transform.localEulerAngles, (t, r) => go.transform.localEulerAngles = t.from + axis * (t.to.x * r));
		d.to = new Vector3(angle, 0f, 0f);
		return d;
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time) { return Vector(Tr(gameObject), to, time, tr => tr.localScale, (tr, v) => tr.localScale = v); }
	public static LTDescr scale(RectTransform rectTransform, Vector3 to, float time) { return Vector(rectTransform, to, time, tr => tr.localScale, (tr, v) => tr.localScale = v); }
	public static LTDescr scaleX(GameObject gameObject, float to, float time)
	{
		return Vector(Tr(gameObject), new Vector3(to, 0f, 0f), time, tr => tr.localScale, (tr, v) => tr.localScale = new Vector3(v.x, tr.localScale.y, tr.localScale.z));
	}
	public static LTDescr scaleY(GameObject gameObject, float to, float time)
	{
		return Vector(Tr(gameObject), new Vector3(0f, to, 0f), time, tr => tr.localScale, (tr, v) => tr.localScale = new Vector3(tr.localScale.x, v.y, tr.localScale.z));
	}

	// Value tweens call their onUpdate with the tweened value.
	public static LTDescr value(GameObject gameObject, float from, float to, float time)
	{
		LTDescr d = Add(gameObject, time, null, (t, r) => { if (t.onUpdateFloat != null) t.onUpdateFloat(L(t.from.x, t.to.x, r)); });
		d.from = new Vector3(from, 0f, 0f);
		d.to = new Vector3(to, 0f, 0f);
		return d;
	}
	public static LTDescr value(GameObject gameObject, Action<float> onUpdate, float from, float to, float time) { return value(gameObject, from, to, time).setOnUpdate(onUpdate); }
	public static LTDescr value(GameObject gameObject, Vector2 from, Vector2 to, float time)
	{
		LTDescr d = Add(gameObject, time, null, (t, r) => { if (t.onUpdateVector2 != null) t.onUpdateVector2(new Vector2(L(t.from.x, t.to.x, r), L(t.from.y, t.to.y, r))); });
		d.from = new Vector3(from.x, from.y, 0f);
		d.to = new Vector3(to.x, to.y, 0f);
		return d;
	}
	public static LTDescr value(GameObject gameObject, Action<Vector2> onUpdate, Vector2 from, Vector2 to, float time) { return value(gameObject, from, to, time).setOnUpdate(onUpdate); }
	public static LTDescr value(GameObject gameObject, Color from, Color to, float time)
	{
		LTDescr d = Add(gameObject, time, null, (t, r) => { if (t.onUpdateColor != null) t.onUpdateColor(L(t.fromColor, t.toColor, r)); });
		d.fromColor = from;
		d.toColor = to;
		return d;
	}

	public static bool isTweening(int id) { return tweens.Exists(t => t.id == id && !t.dead); }
	public static void cancel(int id) { foreach (LTDescr t in tweens.FindAll(t => t.id == id)) Remove(t); }
	public static void cancel(GameObject gameObject) { foreach (LTDescr t in tweens.FindAll(t => (object)t.obj == (object)gameObject)) Remove(t); }
}
