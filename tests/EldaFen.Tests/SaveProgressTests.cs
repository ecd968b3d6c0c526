// Saved progress (DataManager through PlayerPrefs) and the rules it rests on: the event table, Range, the ease curves.
using System;
using UnityEngine;
using Xunit;

public class SaveProgressTests
{
	[Fact]
	public void EventsAreMadeOnFirstUseAndRegisteringKeepsListeners()
	{
		object got = null;
		EventManager.EventDelegate listener = pData => got = pData;
		EventManager.AddListener("TEST EVENT", listener);
		EventObject item = EventManager.RegisterEvent("TEST EVENT");
		Assert.Same(item, EventManager.RegisterEvent("TEST EVENT"));
		Assert.Same(item, EventManager.Get("TEST EVENT"));

		new EventObjectData { name = "TEST EVENT", data = "Main" }.Call();
		Assert.Equal("Main", got);

		EventManager.RemoveListener("TEST EVENT", listener);
		item.Call(1f);
		Assert.Equal("Main", got);

		EventManager.AddListener("TEST EVENT", listener);
		EventManager.Remove("TEST EVENT");
		EventManager.Get("TEST EVENT").Call(2f);
		Assert.Equal("Main", got);
	}

	[Fact]
	public void RangeFromAboveTo()
	{
		Range range = new Range(10f, 0f);
		Assert.Equal(0f, range.min);
		Assert.Equal(10f, range.max);
		Assert.Equal(10f, range.distance);
		Assert.Equal(7.5f, range.Lerp(0.25f));
		Assert.Equal(0.25f, range.Ratio(7.5f));
		Assert.Equal(0f, range.Ratio(20f));
		Assert.Equal(-1f, range.RatioFree(20f));
		Assert.Equal(10f, range.Clamp(20f));
		Assert.True(range.In(5));
		Assert.False(range.In(-1));
		Assert.InRange(range.Random(), 0f, 10f);
	}

	[Fact]
	public void EveryEaseStartsAtFromAndEndsAtTo()
	{
		Array types = Enum.GetValues(typeof(TweenHelper.EaseType));
		Assert.Equal(types.Length, TweenHelper.EaseMethods.Length);
		foreach (TweenHelper.EaseType type in types)
		{
			Assert.Equal(2f, TweenHelper.Ease(2f, 7f, 0f, type), 4);
			Assert.Equal(7f, TweenHelper.Ease(2f, 7f, 1f, type), 4);
		}
	}
}
