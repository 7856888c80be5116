/*
 * Keeps the build's Config on a scene object and exposes it statically. ConfigController.Config
 * reads through instance, so it is null-dereferenced if used before Awake has run.
 */
using System;
using UnityEngine;

/// <summary>
/// The build's store and feature flags. The defaults are a Play Store build.
/// </summary>
[Serializable]
public class Config
{
	public bool isPlayStore = true;
	public bool isAmazonApp;
	public bool isSamsung;
	public bool isHuawei;
	public bool isMi;
	public bool isInAppEnabled = true;
	public bool hideMoreGames;
	public int pageImageCount = 200;
	public string androidPackageID = "com.sample.studio.picture.puzzle";
	public string xpromo1PackageID = "com.color.by.number.free.sandbox.pixel.art.coloring";
	public string xpromo2PackageID = "com.merge.plane.car.dragon.gem.free";
}

public class ConfigController : MonoBehaviour
{
	/// <summary>
	/// Config is serializable, so each build can set these fields in the inspector.
	/// </summary>
	public Config config = new Config();

	public static ConfigController instance;

	public static Config Config
	{
		get { return instance.config; }
	}

	void Awake()
	{
		instance = this;
	}
}
