// Stand-in for the iTween plug-in: each tween is an iTween component on its target that eases over game time in Update.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeOutCubic,
		easeOutExpo
	}

	enum Kind
	{
		Move,
		RotateAdd,
		Fade
	}

	Kind kind;
	float duration = 1f;
	float elapsed;
	EaseType easeType = EaseType.easeOutExpo;
	bool isLocal;
	bool stopped;
	Vector3 from;
	Vector3 to;
	// RotateAdd: the euler angles already applied.
	Vector3 applied;
	// Fade: each coloured part of the target and its start alpha.
	List<Component> parts;
	List<float> startAlphas;
	float toAlpha;

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		Hashtable args = new Hashtable();
		args.Add("position", position);
		args.Add("time", time);
		MoveTo(target, args);
	}

	// "position" (Vector3), "islocal" (bool, default false: world space), "time", "easetype".
	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, Kind.Move, args);
		tween.isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
		tween.from = tween.isLocal ? target.transform.localPosition : target.transform.position;
		tween.to = (Vector3)args["position"];
	}

	// Jumps to position, then moves back to where the object was.
	public static void MoveFrom(GameObject target, Vector3 position, float time)
	{
		Hashtable args = new Hashtable();
		args.Add("time", time);
		iTween tween = Launch(target, Kind.Move, args);
		tween.from = position;
		tween.to = target.transform.position;
		target.transform.position = position;
	}

	// "amount" (euler degrees added in the object's own space), "time", "easetype".
	public static void RotateAdd(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, Kind.RotateAdd, args);
		tween.to = (Vector3)args["amount"];
	}

	// Fades the alpha of the GUITextures, GUITexts and renderer materials of the target and its children.
	public static void FadeTo(GameObject target, float alpha, float time)
	{
		Hashtable args = new Hashtable();
		args.Add("time", time);
		iTween tween = Launch(target, Kind.Fade, args);
		tween.parts = new List<Component>();
		tween.startAlphas = new List<float>();
		foreach (Component part in target.GetComponentsInChildren<Component>())
		{
			if (part is GUITexture || part is GUIText || (part is Renderer && ((Renderer)part).sharedMaterial != null))
			{
				tween.parts.Add(part);
				tween.startAlphas.Add(GetAlpha(part));
			}
		}
		tween.toAlpha = alpha;
	}

	// Ends every tween on the object where it stands.
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.Finish();
		}
	}

	// A new tween of a kind replaces a running one of the same kind on that object.
	static iTween Launch(GameObject target, Kind kind, Hashtable args)
	{
		foreach (iTween running in target.GetComponents<iTween>())
		{
			if (running.kind == kind)
			{
				running.Finish();
			}
		}
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		if (args.ContainsKey("time"))
		{
			tween.duration = (float)args["time"];
		}
		if (args.ContainsKey("easetype"))
		{
			tween.easeType = (EaseType)args["easetype"];
		}
		return tween;
	}

	void Update()
	{
		if (stopped)
		{
			return;
		}
		elapsed += Time.deltaTime;
		float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		Apply(Ease(t));
		if (t >= 1f)
		{
			Finish();
		}
	}

	void Apply(float eased)
	{
		switch (kind)
		{
			case Kind.Move:
				Vector3 position = from + (to - from) * eased;
				if (isLocal)
				{
					transform.localPosition = position;
				}
				else
				{
					transform.position = position;
				}
				break;
			case Kind.RotateAdd:
				Vector3 total = to * eased;
				transform.Rotate(total - applied, Space.Self);
				applied = total;
				break;
			case Kind.Fade:
				for (int i = 0; i < parts.Count; i++)
				{
					SetAlpha(parts[i], startAlphas[i] + (toAlpha - startAlphas[i]) * eased);
				}
				break;
		}
	}

	float Ease(float t)
	{
		if (t >= 1f)
		{
			return 1f;
		}
		switch (easeType)
		{
			case EaseType.easeOutCubic:
				t -= 1f;
				return t * t * t + 1f;
			case EaseType.easeOutExpo:
				return 1f - Mathf.Pow(2f, -10f * t);
		}
		return t;
	}

	void Finish()
	{
		stopped = true;
		Destroy(this);
	}

	static float GetAlpha(Component part)
	{
		if (part is GUITexture)
		{
			return ((GUITexture)part).color.a;
		}
		if (part is GUIText)
		{
			return ((GUIText)part).color.a;
		}
		return ((Renderer)part).material.color.a;
	}

	static void SetAlpha(Component part, float alpha)
	{
		if (part is GUITexture)
		{
			GUITexture texture = (GUITexture)part;
			Color color = texture.color;
			color.a = alpha;
			texture.color = color;
		}
		else if (part is GUIText)
		{
			GUIText text = (GUIText)part;
			Color color = text.color;
			color.a = alpha;
			text.color = color;
		}
		else
		{
			Material material = ((Renderer)part).material;
			Color color = material.color;
			color.a = alpha;
			material.color = color;
		}
	}
}
