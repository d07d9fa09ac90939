/*
 * Blends the scene lighting between two LightSetup objects, a primary and a secondary. It pushes
 * the result to the background materials, the shadow projector, bloom colors, ambient light, the
 * ball specular light and the light probes. Awake collects setups from the children of a
 * LightSetups child and caches one material per background-tagged object. LoadLightAnim or
 * SetLightSetup choose the setups, SetLightConfig applies their lightmaps and resets the
 * animation, Play starts it, LateUpdate advances animTime, and UpdateProbes turns animTime into a
 * blend weight through the config's curve. A non-null lockedSetup replaces both setups at full
 * weight.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

/// <summary>
/// Per-level lighting: the two setups to blend, the curve that maps normalized time to a blend
/// weight, the duration, and how time wraps at the end.
/// </summary>
[System.Serializable]
public class LightConfig
{
	public LightSetup primaryLightSetup;
	public LightSetup secondaryLightSetup;
	public AnimationCurve lerpAnim;
	public float animTime;
	public WrapMode wrapMode;
}

public class LightManager : MonoBehaviour
{
	public LightSet[] lightSets;
	public LightProbeGroup probes;
	public ShadowProjector shadowProjector;
	public CustomProjector lightmapProjector;
	public Material[] backgroudMaterials;
	public Texture backgroundLightTexture;
	public Texture backgroundLightTextureNoShadow;
	public Light ballsSpecularLight;
	public GameObject[] backgroundObjects; 

	public LightSetup defaultSetup;
	public LightSetup lockedSetup;
	public bool disableBallsSpecular;
	
	public LightAnimSave[] lightAnimSave;
	public Dictionary<string, LightSetup> lightSetups = null;
	/// <summary>
	/// Current level config; LateUpdate updates probes only once one has been set.
	/// </summary>
	private LightConfig levelLightConfig = null;
	private LightConfig lightConfigPrevious = null;
	private LightSet nextLightSet = null;
	private WrapMode wrapMode;
	
	public static LightManager instance;
	/// <summary>
	/// Reused buffer sized to the scene's probe coefficients and written back to LightmapSettings
	/// on each update.
	/// </summary>
	private float[] coefficients = null;

	private string primaryID;
	private string secondaryID;
	private LightSetup primarySetup;
	private LightSetup secondarySetup;
	private float animTime;
	private float animSpeed;
	private float animTimeTotal;
	
	/// <summary>
	/// Last computed blend weight: 1 is all primary, and 0 is all secondary, or black when both
	/// setups are the same.
	/// </summary>
	private float lerpVal = 1;
	public float LightmapLerp { get { return lerpVal; } }
	
	private Color particleColor;
	
	void Awake ()
	{
		// The most recent Awake takes the static instance.
		instance = this;
		animTime = 0;
		animSpeed = 0;
		
		lockedSetup = null;
		
		if ( coefficients == null )
		{
			coefficients = new float[LightmapSettings.lightProbes.coefficients.Length];
		}

		if ( lightSetups == null )
		{
			lightSetups = new Dictionary<string, LightSetup>();
			
			Transform pivot = transform.FindChild("LightSetups");
			
			foreach ( Transform go in pivot )
			{
				LightSetup setup = go.GetComponent<LightSetup>();
				
				if ( setup != null )
				{
					// Keys are child object names; Dictionary.Add throws if two children share a
					// name.
					lightSetups.Add(setup.name, setup);
				}
			}
		}

		backgroundObjects = GameObject.FindGameObjectsWithTag("background");

		// load materials
		backgroudMaterials = new Material[backgroundObjects.Length];
		
		ballsSpecularLight.color = Color.white;
		ballsSpecularLight.enabled = true;
		ballsSpecularLight.gameObject.active = true;
		
		Color def = Color.gray;
		def.a = 0;

		for ( int i = 0; i < backgroundObjects.Length; ++i )
		{
			// Objects without a renderer leave a null slot, which later loops skip.
			if(backgroundObjects[i].renderer)
			{
				// Reading renderer.material gives each renderer its own material copy, so color
				// and texture changes apply per object.
				backgroundObjects[i].renderer.material.color = def;
				backgroudMaterials[i] = backgroundObjects[i].renderer.material;
			}
		}
	}

	void Start()
	{
	}
	
	void LateUpdate()
	{
		if ( levelLightConfig != null )
		{
			UpdateProbes();
		}
		
		// Time moves only while a duration is set and the singleplayer status exists and is not
		// paused; animSpeed stays 0 until Play is called.
		if ( animTimeTotal > 0 && GameStatusSingleplayer.instance && !GameStatusSingleplayer.instance.IsPaused() )
		{
			animTime += GameStatusSingleplayer.realtimeDelta * animSpeed;
			
			WrapMode wmode = wrapMode;
			
			// Default wrap behaves as Loop.
			if ( wrapMode == WrapMode.Default )
			{
				wmode = WrapMode.Loop;
			}
			
			// With animTimeTotal 4 and animTime reaching 4.1: Clamp stops at 4 with speed 0,
			// PingPong sets 4 and runs backwards, and Loop continues from 0.1.
			if ( animTime >= animTimeTotal )
			{
				switch ( wmode )
				{
					case WrapMode.Clamp:
					case WrapMode.ClampForever:
						animTime = animTimeTotal;
						animSpeed = 0;
						break;
					case WrapMode.PingPong:
						animTime = animTimeTotal;
						animSpeed *= -1;
						break;
					default:
						animTime -= animTimeTotal;
						break;
				}
			}
			else if ( animTime < 0 && wmode == WrapMode.PingPong )
			{
				// Running backwards past 0 in PingPong turns the animation forwards again.
				animTime = 0;
				animSpeed *= -1;
			}
		}
	}
	
	public void LoadLightAnim(int idx)
	{
		// The index is clamped to 0..19, so lightAnimSave needs at least 20 entries.
		idx = Mathf.Clamp(idx, 0, 19);
		LightAnimSave save = lightAnimSave[idx];

		string path = "LightAnimations/" + save.animPath;
		// Loads the XML text from Resources/LightAnimations, which is then deserialized into
		// LightAnim.
		TextAsset testText = (TextAsset)Resources.Load(path, typeof(TextAsset));
		
		LightAnim lightAnim = null;
		try
		{
			XmlSerializer serializer = new XmlSerializer(typeof(LightAnim));
			using ( StringReader reader = new StringReader(testText.ToString()) )
			{
				lightAnim = (LightAnim)serializer.Deserialize(reader);
			}
		} 
		catch ( System.Exception e ) 
		{
			// After a failed parse lightAnim stays null, and the curve below is left without keys.
			Debug.Log(e);
		}
		
		if ( levelLightConfig == null )
		{
			levelLightConfig = new LightConfig();
		}
		
		levelLightConfig.animTime = save.animTime;

		// A missing setup ID logs a warning and falls back to defaultSetup, for the primary and
		// for the secondary.
		if ( lightSetups.ContainsKey(save.primaryLightSetupID) )
		{
			levelLightConfig.primaryLightSetup = lightSetups[save.primaryLightSetupID];
		}
		else
		{
			Debug.LogWarning(save.primaryLightSetupID + " not found !!!");
			levelLightConfig.primaryLightSetup = defaultSetup;
		}

		if ( lightSetups.ContainsKey(save.secondaryLightSetupID) )
		{
			levelLightConfig.secondaryLightSetup = lightSetups[save.secondaryLightSetupID];
		}
		else
		{
			Debug.LogWarning(save.secondaryLightSetupID + " not found !!!");
			levelLightConfig.secondaryLightSetup = defaultSetup;
		}

		levelLightConfig.wrapMode = save.wrapMode;
		// A new curve is built on each call and filled by copying every key from the parsed
		// animation.
		levelLightConfig.lerpAnim = new AnimationCurve();

		if ( lightAnim != null )
		foreach ( Keyframe kf in lightAnim.lerpAnim.keys )
		{
			UnityEngine.Keyframe newKey = new UnityEngine.Keyframe();

			newKey.inTangent = kf.inTangent;
			newKey.outTangent = kf.outTangent;
			newKey.tangentMode = kf.tangentMode;
			newKey.time = kf.time;
			newKey.value = kf.value;

			levelLightConfig.lerpAnim.AddKey(newKey);
		}
		
		// These must be set before SetLightConfig, which loads their lightmaps.
		primarySetup = levelLightConfig.primaryLightSetup;
		secondarySetup = levelLightConfig.secondaryLightSetup;
		SetLightConfig(LightSetupType.Custom, 1, levelLightConfig);
	}
	
	public void SetLightConfig(LightSetupType type, float time_scale, LightConfig light_config)
	{
		shadowProjector.Reset();
		// The duration comes from the stored levelLightConfig, while wrapMode below comes from the
		// light_config argument.
		animTimeTotal = levelLightConfig.animTime * time_scale;
		
		primarySetup.LoadLightmap();
		secondarySetup.LoadLightmap();

		for ( int i = 0; i < backgroundObjects.Length; ++i )
		{
			if ( backgroundObjects[i] != null && backgroundObjects[i].renderer )
			{
				// _LightTex1 gets the primary lightmap and _LightTex2 the secondary; the merged
				// slots take backgroundLightTexture and backgroundLightTextureNoShadow.
				backgroudMaterials[i].SetTexture("_LightTex1", primarySetup.bkgLightmap);
				backgroudMaterials[i].SetTexture("_LightTex2", secondarySetup.bkgLightmap);
				backgroudMaterials[i].SetTexture("_LightMergedTex", backgroundLightTexture);
				backgroudMaterials[i].SetTexture("_LightMergedTexNoShadow", backgroundLightTextureNoShadow);
			}
		}

		if ( primarySetup.dynamicLight )
		{
			primarySetup.dynamicLight.active = true;
		}
		
		if ( secondarySetup.dynamicLight )
		{
			secondarySetup.dynamicLight.active = true;
		}
		
		wrapMode = light_config.wrapMode;
		// The animation restarts at time 0 and stays there until Play sets the speed.
		animTime = 0;
		animSpeed = 0;

		UpdateProbes();
		
		// When quality settings turn scene light animation off, the component is disabled, which
		// stops LateUpdate.
		enabled = QualityManager.selected.animateSceneLights;
	}
	
	public void SetStaticLightmap(Texture coTexture)
	{
		backgroundLightTextureNoShadow = coTexture;
		
		for ( int i = 0; i < backgroundObjects.Length; ++i )
		{
			if ( backgroundObjects[i] != null && backgroundObjects[i].renderer )
			{
				backgroudMaterials[i].SetTexture("_LightMergedTexNoShadow", backgroundLightTextureNoShadow);
			}
		}
		
	}
	
	public void SetLightSet(LightSet light_set)
	{
		Debug.Log("SetLightSet");
		// Only records the current config and the set passed in; no lighting changes here.
		lightConfigPrevious = levelLightConfig;
		nextLightSet = light_set;
	}

	public void SetLightSetup(int light_set, string primary_id, string secondary_id)
	{
		// Dynamic lights of the outgoing setups are switched off first, and those of the chosen
		// setups are switched back on at the end.
		if ( primarySetup && primarySetup.dynamicLight )
		{
			primarySetup.dynamicLight.active = false;
		}
		
		if ( secondarySetup.dynamicLight )
		{
			secondarySetup.dynamicLight.active = false;
		}

		// A negative index keeps the current level config.
		if ( light_set >= 0 )
		{
			levelLightConfig = lightSets[light_set].Convert();
		}
		
		animTimeTotal = levelLightConfig.animTime;

		// A new primary is taken only if the ID is non-empty, known, and has as many probe
		// coefficients as the current primary; otherwise the current primary stays.
		if ( primary_id.Length > 0 && lightSetups.ContainsKey(primary_id) &&
			primarySetup.GetCoefficientsSize() == lightSetups[primary_id].GetCoefficientsSize() )
		{
			primaryID = primary_id;
			primarySetup = lightSetups[primaryID];
		}
		else
		{
			Debug.LogWarning("Wrong primary coefficients data !");
		}
		
		// The same rule applies to the secondary.
		if ( secondary_id.Length > 0 && lightSetups.ContainsKey(secondary_id) &&
			secondarySetup.GetCoefficientsSize() == lightSetups[secondary_id].GetCoefficientsSize() )
		{
			secondaryID = secondary_id;
			secondarySetup = lightSetups[secondaryID];
		}
		else
		{
			Debug.LogWarning("Wrong secondary coefficients data !");
		}

		primarySetup.LoadLightmap();
		secondarySetup.LoadLightmap();

		for ( int i = 0; i < backgroundObjects.Length; ++i )
		{
			if ( backgroundObjects[i].renderer )
			{
				backgroudMaterials[i].SetTexture("_LightTex1", primarySetup.bkgLightmap);
				backgroudMaterials[i].SetTexture("_LightTex2", secondarySetup.bkgLightmap);
				backgroudMaterials[i].SetTexture("_LightMergedTex", backgroundLightTexture);
				backgroudMaterials[i].SetTexture("_LightMergedTexNoShadow", backgroundLightTextureNoShadow);
			}
		}

		if ( primarySetup.dynamicLight )
		{
			primarySetup.dynamicLight.active = true;
		}
		
		if ( secondarySetup.dynamicLight )
		{
			secondarySetup.dynamicLight.active = true;
		}
		
		UpdateProbes();
	}
	
	private void UpdateProbes()
	{
		float lerp = 1;
		float timePosition = 1;
		
		// timePosition is animTime as a fraction of the duration, and 1 when animation is off or
		// the duration is 0; for example, animTime 1 of 4 gives 0.25.
		if ( QualityManager.selected.animateSceneLights && animTimeTotal > 0 )
		{
			timePosition = animTime / animTimeTotal;
		}
		
		// With a keyed curve, the weight is the curve's value at timePosition clamped to 0..1, or
		// 0 for zero duration; with no keys it stays 1, all primary.
		if ( levelLightConfig.lerpAnim != null && levelLightConfig.lerpAnim.keys.Length > 0 )
		{
			if ( animTimeTotal > 0 )
			{
				lerp = Mathf.Clamp01(levelLightConfig.lerpAnim.Evaluate(timePosition));
			}
			else
			{
				lerp = 0;
			}
		}
		lerpVal = lerp;
		
		LightSetup p1 = primarySetup;
		LightSetup p2 = secondarySetup;
		
		if ( lockedSetup != null )
		{
			// A locked setup fills both slots at full weight and skips the probe update below.
			p1 = p2 = lockedSetup;
			lerpVal = lerp = 1;
		}
		else
		{
			lerpVal = lerp = LightmapLerp;
		}
		
		// lightmaps
		{
			Color bkgColor = Color.white;
			Color bkgEmissive = Color.black;
			Color shadowColor = Color.black;
			Color ambientColor = Color.black;
			Color bloomFilter = Color.black;
			Color bloomCutoff = Color.black;

			// Different setups blend from secondary at weight 0 to primary at weight 1; at 0.25,
			// each color is 75% secondary and 25% primary.
			if ( p1 != p2 )
			{
				shadowProjector.lightmapMergeLOD = 96;
				bkgColor = Color.Lerp(p2.bkgDiffuse, p1.bkgDiffuse, lerp);
				bkgEmissive = Color.Lerp(p2.bkgEmissive, p1.bkgEmissive, lerp);
				shadowColor = Color.Lerp(p2.shadowColor, p1.shadowColor, lerp);
				ambientColor = Color.Lerp(p2.ambientColor, p1.ambientColor, lerp);
				bloomFilter = Color.Lerp(p2.bloomFilter, p1.bloomFilter, lerp);
				bloomCutoff = Color.Lerp(p2.bloomCutoff, p1.bloomCutoff, lerp);

				ballsSpecularLight.color = Color.Lerp(p2.ballSpecular, p1.ballSpecular, lerp);
				ballsSpecularLight.intensity = Mathf.Lerp(p2.ballSpecularIntensity, p1.ballSpecularIntensity, lerp);
			}
			else
			{
				// With one setup, the weight scales its colors toward black, so weight 0 gives
				// black.
				shadowProjector.lightmapMergeLOD = 94;
				bkgColor = p1.bkgDiffuse * lerp;
				bkgEmissive = p1.bkgEmissive * lerp;
				shadowColor = p1.shadowColor * lerp;
				ambientColor = p1.ambientColor * lerp;
				bloomFilter = p1.bloomFilter * lerp;
				bloomCutoff = p1.bloomCutoff * lerp;

				ballsSpecularLight.color = p1.ballSpecular * lerp;
				ballsSpecularLight.intensity = p1.ballSpecularIntensity * lerp;
			}

			// Stored for GetColorAtPosition.
			particleColor = bkgEmissive + ambientColor;
			
			// set colors
			shadowProjector.shadowColor = shadowColor;
			BloomRenderer.instance.filterColor = bloomFilter;
			BloomRenderer.instance.cutoffColor = bloomCutoff;

			foreach ( Material mat in backgroudMaterials )
			{
				if ( mat != null )
				{
					mat.SetColor("_DiffuseColor", bkgColor);
					mat.SetColor("_LerpColor", Color.white * lerp);
				}
			}
			
			RenderSettings.ambientLight = ambientColor;
			
		}
		
		// balls specular
		if ( disableBallsSpecular == ballsSpecularLight.enabled )
		{
			ballsSpecularLight.enabled = !disableBallsSpecular;
		}
		
		// probes
		if ( coefficients != null && coefficients.Length > 0 && lockedSetup == null )
		{
			// Each setup's array is read for coefficients.Length entries, so it must be at least
			// as long as the scene's probe data.
			float[] coeff_primary = p1.GetCoefficients();
			if ( p1 != p2 )
			{
				float[] coeff_secondary = p2.GetCoefficients();

				for ( int i = 0; i < coefficients.Length; ++i )
				{
					coefficients[i] = Mathf.Lerp(coeff_secondary[i], coeff_primary[i], lerp);
				}
			}
			else
			{
				for ( int i = 0; i < coefficients.Length; ++i )
				{
					coefficients[i] = coeff_primary[i] * lerp;
				}
			}

			// Assigning the buffer is what updates the scene probes.
			LightmapSettings.lightProbes.coefficients = coefficients;
		}
	}
	
	public void ShowProbes(float[] coeff)
	{
		// Input whose length differs from the scene probes is ignored.
		if ( LightmapSettings.lightProbes.coefficients.Length == coeff.Length )
		{
			if ( coefficients == null || coefficients.Length != coeff.Length )
			{
				coefficients = new float[coeff.Length];
			}
			
			for ( int i = 0; i < coefficients.Length; ++i )
			{
				coefficients[i] = coeff[i];
			}
			
			LightmapSettings.lightProbes.coefficients = coefficients;
		}
	}
	
	/// <summary>
	/// Returns the last emissive plus ambient color; pos is not used.
	/// </summary>
	public Color GetColorAtPosition(Vector3 pos)
	{
		return particleColor;
	}
	
	public Texture2D GetPrimaryLightmap()
	{
		if ( primarySetup )
		{
			return primarySetup.bkgLightmap;
		}
		
		return null;
	}
	
	public Texture2D GetSecondaryLightmap()
	{
		if ( secondarySetup )
		{
			return secondarySetup.bkgLightmap;
		}
		
		return null;
	}
	
	/// <summary>
	/// maximumLOD belongs to the shader, so this change affects every material that uses that
	/// shader, not only these.
	/// </summary>
	public void SetBackgroundShaderLOD(int lod)
	{
		foreach ( Material mat in backgroudMaterials )
		{
			if ( mat != null && mat.shader.maximumLOD != lod )
			{
				mat.shader.maximumLOD = lod;
			}
		}		
	}
	
	/// <summary>
	/// Makes LateUpdate start advancing animTime forwards.
	/// </summary>
	public void Play()
	{
		animSpeed = 1;
	}
}
