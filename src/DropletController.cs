/*
 * Animates droplets on a RawImage whose material reads them from two 10x1 lookup textures. Fixed
 * droplets act as spawn sources. Spawner periodically creates dynamic droplets at their positions,
 * SimulateFalling grows, drops, shrinks and removes those each frame, and UploadPoints passes the
 * result to the material. OnEnable builds the resources and starts spawning, and OnDisable
 * destroys them; the quality setting switches the image, and with it the simulation, on or off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DropletController : MonoBehaviour,IPointerClickHandler {
	[System.Serializable]
	public class Droplet
	{
		public Vector2 position;

		[HideInInspector]
		public Vector2 velocity;

		public float radius;

		[HideInInspector]
		public float radiusTarget;

		[System.NonSerialized]
		[HideInInspector]
		public bool isGrown=false;

		/// <summary>
		/// The radius starts at 0 and the given value becomes radiusTarget, which SimulateFalling
		/// grows toward.
		/// </summary>
		public Droplet(Vector2 position,Vector2 velocity,float radius)
		{
			this.position = position;
			this.velocity = velocity;
			this.radiusTarget = radius;
			this.radius = 0;
		}
	}

	public Camera cam;

	Material materialInstance;
	Texture2D fixDropletLookup;
	Texture2D dynamicDropletLookup;

	[Tooltip("Fixed droplet points in modelspace")]
	[SerializeField]
	List<Droplet> fixedDroplets;
	
	[SerializeField]
	List<Droplet> dynamicDroplets;

	public Material material;
	public Vector2 gravity = Vector2.down * 9.81f;
	[Range(0,20)]
	public float radiusRate = 0.97f;
	public float multi;
	public float threshold;

	RenderTexture rt;
	public float dropletPercent;

	RawImage img;

	public float despawnHeight = 200;

	public float secondaryWait = .065f;

	public void Initialize()
	{
		materialInstance = Instantiate(material);
		
		// The texture is ten texels wide, so at most ten droplets per list reach the material.
		fixDropletLookup = new Texture2D(10, 1, TextureFormat.ARGB32, false);
		fixDropletLookup.filterMode = FilterMode.Point;
		
		dynamicDropletLookup = new Texture2D(10, 1, TextureFormat.ARGB32, false);
		dynamicDropletLookup.filterMode = FilterMode.Point;

		img = GetComponent<RawImage>();
		rt = new RenderTexture(10, 10, 0,RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
		rt.antiAliasing = 1;
		rt.autoGenerateMips = false;
		
		img.texture = rt;
		img.material = materialInstance;
		
				
		UploadStaticPoints();
	}

	void CheckForQuality()
	{
		if(QualityManager.Instance.GetQuality().animatedDroplets){
			img.enabled=true;
		}
		else{
			img.enabled=false;
		}
	}

	void UploadStaticPoints()
	{
		ToTexture(fixedDroplets,fixDropletLookup);
		
		materialInstance.SetTexture("_DropletLookup",fixDropletLookup);
		materialInstance.SetInt("_dropletFixCount",fixedDroplets.Count);
	}

	void ToTexture(List<Droplet> droplets,Texture2D tex)
	{
		Color[] cols = new Color[10];

		for(int i=0;i<droplets.Count;i++)
		{
			if(i > 9)
				break;

			float x = droplets[i].position.x;
			float y = droplets[i].position.y;
			float r = droplets[i].radius;
			
			float a = 1f;
			// Each droplet becomes one texel with x, y and radius in red, green and blue. The
			// 8-bit-per-channel format keeps these only within 0 to 1, and unused texels stay all
			// zero.
			cols[i] = new Color(x,y,r,a);
		}

		tex.SetPixels(cols);
		
		tex.Apply();
	}
	
	void OnEnable()
	{
		OptionsGui.onQualityChange+=CheckForQuality;
		dynamicDroplets = new List<Droplet>();
		// Initialize must run before CheckForQuality, because CheckForQuality reads the RawImage
		// that Initialize fetches.
		Initialize();
		CheckForQuality();
		StartCoroutine(Spawner());
	}
	
	void OnDisable()
	{
		OptionsGui.onQualityChange-=CheckForQuality;
		StopAllCoroutines();
		// Everything created in Initialize is destroyed here, and the next OnEnable builds it
		// again.
		Destroy(materialInstance);
		Destroy(fixDropletLookup);
		Destroy(dynamicDropletLookup);
		Destroy(rt);
	}

	
	
	void Update()
	{
		if(!img.enabled)
			return;
		
		SimulateFalling();
		UploadPoints();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		RectTransform t = GetComponent<RectTransform>();

		Vector2 localPoint;
		if(!RectTransformUtility.ScreenPointToLocalPointInRectangle(t,eventData.position,cam,out localPoint))
			return;

		// Shifts the rect-local point by half the rect size and divides by the width. For example,
		// a 200x100 rect clicked at (50, 0) gives (0.75, 0.25). The new point becomes a spawn
		// source on Spawner's next pass.
		localPoint += t.rect.size/2f;
		localPoint /= t.rect.width;

		Logger.Log(localPoint);
		
		Droplet d = new Droplet(localPoint,Vector2.zero,0.05f);
		d.radius = .05f;
		fixedDroplets.Add( d );
	}

	void SimulateFalling()
	{
		// The loop walks backwards so that RemoveAt does not skip the next droplet.
		for(int i = dynamicDroplets.Count - 1;i >= 0 ;i--)
		{
			dynamicDroplets[i].velocity += gravity * Time.deltaTime;
			// Velocity gains gravity scaled by frame time, but position adds the whole velocity
			// each frame.
			dynamicDroplets[i].position += dynamicDroplets[i].velocity;
			
			if(dynamicDroplets[i].radius < dynamicDroplets[i].radiusTarget && !dynamicDroplets[i].isGrown)
			{
				dynamicDroplets[i].radius+=.003f;
			}
			else
			{
				dynamicDroplets[i].isGrown = true;

				// Once grown, a droplet below despawnHeight shrinks by radiusRate each frame. For
				// example, radius 0.05 at 0.97 falls under the 0.001 removal limit after 129
				// frames.
				if(dynamicDroplets[i].position.y < despawnHeight)
					dynamicDroplets[i].radius *= radiusRate;
			}
			
			if(dynamicDroplets[i].radius < .001f || dynamicDroplets[i].position.y < 0 || dynamicDroplets[i].position.x < 0)
				dynamicDroplets.RemoveAt(i);
		}
	}

	void SpawnDroplet(int ri)
	{
		if(fixedDroplets.Count == 0)
			return;
		Vector2 v = fixedDroplets[ri].position;
		Droplet d = new Droplet(v,Vector2.zero,fixedDroplets[ri].radius*dropletPercent);
		dynamicDroplets.Add(d);
		UploadPoints();
	}
	
	IEnumerator Secondary(Droplet original,Droplet d)
	{
		if(secondaryWait > 0)
			yield return new WaitForSeconds(secondaryWait);
		
		// Adds a droplet 0.035 below the original plus up to 0.01 at random, moving with d's
		// velocity and growing to the original's radius.
		Droplet s = new Droplet(original.position + rand() + new Vector2(0,-0.035f),d.velocity,original.radius);
		dynamicDroplets.Add(s);
		UploadPoints();
	}

	Vector2 rand()
	{
		return Random.insideUnitCircle * .01f;
	}

	IEnumerator Spawner()
	{

		while(enabled)
		{
			//Random order of droplets
			int[] perm = new int[fixedDroplets.Count];
			
			// While there are no fixed droplets, polls once a second until one exists.
			while(perm.Length == 0)
			{
				yield return new WaitForSeconds(1f);
				perm = new int[fixedDroplets.Count];
			}

			for(int i=0;i<perm.Length;i++)
				perm[i] = i;

			// Shuffles by 20 random swaps. The pass length is fixed above, so droplets added later
			// join the next pass.
			for(int i=0;i<20;i++)
			{
				int a = Random.Range(0,perm.Length);
				int b = Random.Range(0,perm.Length);

				int temp = perm[a];
				perm[a] = perm[b];
				perm[b] = temp;
			}

			for(int i=0;i<perm.Length;i++)
			{
				float wait = Random.Range(1.5f,2.5f);
				yield return new WaitForSeconds(wait);
				SpawnDroplet(perm[i]);
			}
		}
	}

	void UploadPoints()
	{
		// Sent on every upload, so changes to multi and threshold reach the material on the next
		// frame.
		materialInstance.SetFloat("multi",multi);
		materialInstance.SetFloat("threshold",threshold);
		
		ToTexture(dynamicDroplets,dynamicDropletLookup);

		materialInstance.SetInt("_dropletDynamicCount",dynamicDroplets.Count);
		materialInstance.SetTexture("_DynamicDropletLookup",dynamicDropletLookup);
		
	}
	
}
