/*
 * Walks the startup chain: the Splash scene shows one splash, fades, shows the second with sound,
 * then goes through Loading to Intro. In Intro the flythrough camera starts disabled and turns on
 * after a delay; holding a touch then jumps to Loading for Menu, and releasing lets it finish.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void SplashesFadeThenLoadingThenIntroThenLoadingForTheMenu()
	{
		Game.Start("Splash");
		CameraFade fade = (CameraFade)Object.FindObjectOfType(typeof(CameraFade));
		Assert.NotNull(GameObject.Find("tapjoy splash"));
		Assert.Null(GameObject.Find("galbelor splash"));

		Assert.True(Game.RunUntil(() => fade.currentColor.a > 0.5f, 6));
		Assert.True(Game.RunUntil(() => GameObject.Find("galbelor splash") != null, 3));
		Assert.True(GameObject.Find("Splash").audio.isPlaying);
		Assert.Null(GameObject.Find("tapjoy splash"));

		Assert.True(Game.RunUntil(() => Application.loadedLevelName == "Loading", 6));
		Assert.Equal("Intro", LoadingManager.nextLevel);
		// Loading's Start flips a static flag that every earlier Loading, in other tests too, flipped.
		FieldInfo toShow = typeof(LoadingManager).GetField("toShow", BindingFlags.NonPublic | BindingFlags.Static);
		// The flag's value is taken at the first Loading, so the second can be compared with it
		// whatever earlier tests left.
		bool secondScreen = !(bool)toShow.GetValue(null);
		Assert.True(Game.RunUntil(() => Application.loadedLevelName == "Intro", 1));

		FlythoughController fly = (FlythoughController)Object.FindObjectOfType(typeof(FlythoughController));
		Assert.False(fly.enabled);
		Assert.True(GameObject.Find("Intro").audio.isPlaying);
		Vector3 start = fly.transform.position;
		Assert.True(Game.RunUntil(() => fly.enabled, 6));
		Shell.Run(2);
		Assert.NotEqual(start, fly.transform.position);
		Assert.True(((SmoothLookAt)Object.FindObjectOfType(typeof(SmoothLookAt))).enabled);

		// Holding a touch skips the intro at once.
		Game.Do("hold 10 10");
		Assert.Equal("Loading", Application.loadedLevelName);
		Assert.Equal("Menu", LoadingManager.nextLevel);
		Game.Do("release");
		Assert.NotEqual(secondScreen, (bool)toShow.GetValue(null));
		Assert.Equal("Menu", Application.loadedLevelName);
	}
}
