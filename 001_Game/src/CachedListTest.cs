/*
 * Sets up a scene object that, while loading, fills a cached list scroll and a paging scroll with
 * the same four strings. Each item's game object and the first UILabel among its children are set
 * to its string. The cached list also logs taps, removals and long taps. All other lifecycle
 * overrides and Update defer to the base class or do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cached list test.
/// </summary>
public class CachedListTest : SceneTree.SceneObject
{
	[SerializeField]
	private Engine.Platforms.Unity.NGUI.CachedListScroll _scroll;

	[SerializeField]
	private Engine.Platforms.Unity.NGUI.PagingScroll _pagingScroll;

	[SerializeField]
	private Game.Scene.UI.BaseTypeButton[] _buttons;

	private Engine.Platforms.Unity.NGUI.ICachedListHandler<string> _scrollHandler;

	public override IEnumerator OnPrepare(SceneTree.SceneRequest scene_request)
	{
		return base.OnPrepare(scene_request);
	}

	public override IEnumerator OnLoad(SceneTree.SceneRequest scene_request)
	{
		var nameList = new List<string>(){ "A", "B", "C", "D"};

		// The setup callback runs per item with its string. The tap, remove and long-tap callbacks
		// are attached by chaining on the result of Initialize, and the last link's result is
		// stored in _scrollHandler.
		_scrollHandler = _scroll.Initialize<string>(nameList, (interaction, name) => {
			Debug.Log("added " + name);
			interaction.gameObject.name = name;
			interaction.gameObject.GetComponentInChildren<UILabel>().text = name;
		}, string.Empty).OnTapAction((interaction, name) =>
		{
			Debug.Log("tap " + name);
		}).OnRemoveAction((interaction, name) =>
		{
			Debug.Log("remove " + name);
		}).OnLongTapAction((interaction, name) =>
		{
			Debug.Log("long tap " + name);
		});

		var typeButtonDataList = new List<Game.Scene.UI.TypeButtonData>();

		// Builds five entries, named with suffixes 0 to 4, each with index equal to k and enabled.
		for (int k = 0; k < 5; k++)
		{
			var typeButtonData = new Game.Scene.UI.TypeButtonData();
			typeButtonData.name = "名前" + k;
			typeButtonData.index = k;
			typeButtonData.enable = true;
			typeButtonDataList.Add(typeButtonData);
		}

		// Reuses nameList, so both scrolls show A to D.
		_pagingScroll.Show(nameList, (interaction, name) => {
			interaction.gameObject.name = name;
			interaction.gameObject.GetComponentInChildren<UILabel>().text = name;
		});

		// OnLoad contains no yield, so all setup above runs at call time, before the returned base
		// enumerator is stepped.
		return base.OnLoad(scene_request);
	}

	public override IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
	{
		return base.OnArrive(scene_request);
	}

	public override IEnumerator OnLeave(SceneTree.SceneRequest scene_request)
	{
		return base.OnLeave(scene_request);
	}

	public override IEnumerator OnUnload(SceneTree.SceneRequest scene_request)
	{
		return base.OnUnload(scene_request);
	}

	public override IEnumerator OnAbort(System.Exception e)
	{
		return base.OnAbort(e);
	}

	private void Update()
	{

	}
}
