// Replacement for the GoKit tween library: Go.to tweens float properties by name, with delay,
// the ease types the game uses, onComplete and the duplicate-property rule. Ticked each frame by
// its own component in the player loop.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Only Linear and CubicOut exist in this stub; GoKit has many more ease types.
/// </summary>
public enum EaseType { Linear, CubicOut }

public enum DuplicatePropertyRuleType { None, RemoveOld }

public class AbstractTween
{
	public readonly object target;
	internal readonly TweenConfig config;
	internal readonly float duration;
	internal float elapsed;
	private float[] _startValues;

	internal AbstractTween(object target, float duration, TweenConfig config)
	{
		this.target = target;
		this.duration = duration;
		this.config = config;
	}

	/// <summary>Moves the tween on; true once it has finished.</summary>
	internal bool Tick(float deltaTime)
	{
		elapsed += deltaTime;
		if (elapsed < config.delay) return false;
		if (_startValues == null)
		{
			// Start values are read when the delay is over.
			_startValues = new float[config.properties.Count];
			for (int i = 0; i < _startValues.Length; i++) _startValues[i] = Get(config.properties[i].name);
		}
		float t = duration <= 0f ? 1f : Math.Min(1f, (elapsed - config.delay) / duration);
		float eased = config.easeType == EaseType.CubicOut ? 1f - (1f - t) * (1f - t) * (1f - t) : t;
		for (int i = 0; i < _startValues.Length; i++)
		{
			TweenConfig.FloatProperty property = config.properties[i];
			float end = property.isRelative ? _startValues[i] + property.endValue : property.endValue;
			Set(property.name, _startValues[i] + (end - _startValues[i]) * eased);
		}
		return t >= 1f;
	}

	internal bool Tweens(string propertyName)
	{
		return config.properties.Exists(p => p.name == propertyName);
	}

	private float Get(string name)
	{
		PropertyInfo property = target.GetType().GetProperty(name);
		if (property != null) return (float)property.GetValue(target);
		return (float)target.GetType().GetField(name).GetValue(target);
	}

	private void Set(string name, float value)
	{
		PropertyInfo property = target.GetType().GetProperty(name);
		if (property != null) property.SetValue(target, value);
		else target.GetType().GetField(name).SetValue(target, value);
	}
}

public class TweenConfig
{
	internal class FloatProperty
	{
		public string name;
		public float endValue;
		public bool isRelative;
	}

	internal readonly List<FloatProperty> properties = new List<FloatProperty>();
	internal float delay;
	internal EaseType easeType = Go.defaultEaseType;
	internal Action<AbstractTween> onCompleteHandler;

	public TweenConfig setDelay(float seconds)
	{
		delay = seconds;
		return this;
	}

	public TweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
	{
		FloatProperty property = new FloatProperty();
		property.name = propertyName;
		property.endValue = endValue;
		property.isRelative = isRelative;
		properties.Add(property);
		return this;
	}

	public TweenConfig setEaseType(EaseType type)
	{
		easeType = type;
		return this;
	}

	public TweenConfig onComplete(Action<AbstractTween> handler)
	{
		onCompleteHandler = handler;
		return this;
	}
}

public class Go : MonoBehaviour
{
	public static EaseType defaultEaseType = EaseType.Linear;
	public static DuplicatePropertyRuleType duplicatePropertyRule = DuplicatePropertyRuleType.None;

	private static Go _instance;
	private readonly List<AbstractTween> _tweens = new List<AbstractTween>();

	public static AbstractTween to(object target, float duration, TweenConfig config)
	{
		if (_instance == null || !PlayerLoop.Has(_instance))
		{
			_instance = new GameObject("GoKit").AddComponent<Go>();
		}
		if (duplicatePropertyRule == DuplicatePropertyRuleType.RemoveOld)
		{
			_instance._tweens.RemoveAll(old => old.target == target && config.properties.Exists(p => old.Tweens(p.name)));
		}
		AbstractTween tween = new AbstractTween(target, duration, config);
		_instance._tweens.Add(tween);
		return tween;
	}

	private void Update()
	{
		foreach (AbstractTween tween in _tweens.ToArray())
		{
			if (!_tweens.Contains(tween)) continue;
			if (tween.Tick(Time.deltaTime))
			{
				_tweens.Remove(tween);
				if (tween.config.onCompleteHandler != null) tween.config.onCompleteHandler(tween);
			}
		}
	}
}
