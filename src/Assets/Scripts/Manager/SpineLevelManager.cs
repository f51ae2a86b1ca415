/*
 * Singleton that owns one container transform under a Spine-layer root and a SpineDepthContainer
 * whose alpha it sets and refreshes. Added children are reparented into the container and take the
 * root's layer. SetActiveLevel keeps the root active and toggles the container.
 */
using UnityEngine;

[RequireComponent(typeof(SpineDepthContainer))]
public class SpineLevelManager : MonoBehaviour {
	private static SpineLevelManager _instance;
	/// <summary>
	/// When none exists, builds a Spine-layer root scaled to 0.0025 with a child named Container.
	/// RequireComponent adds the SpineDepthContainer during AddComponent.
	/// </summary>
	public static SpineLevelManager Instance {
		get {
			if(_instance == null)
			{
				_instance = FindObjectOfType<SpineLevelManager>();
				if(_instance == null)
				{
					GameObject gameObject = new GameObject("SpineLevelManager");
					gameObject.layer = LayerMask.NameToLayer("Spine");
				
					GameObject container = new GameObject("Container");
					container.transform.parent = gameObject.transform;
				
					_instance = gameObject.AddComponent<SpineLevelManager>();
					_instance.container = container.transform;
				
					gameObject.transform.localScale = new Vector3(0.0025f, 0.0025f, 0.0025f);
				}
			}

			return _instance;
		}
	}

	public Transform container;
	
	private SpineDepthContainer _depthContainer;
	
	/// <summary>
	/// Setting the alpha also reapplies it and refreshes the container, so no separate
	/// UpdateContainer call is needed.
	/// </summary>
	public float Alpha
	{
		get { return _depthContainer.alpha; }
		set 
		{
			_depthContainer.alpha = value;
			_depthContainer.UpdateAlpha();
			_depthContainer.UpdateContainer();
		}
	}
	
	public void UpdateContainer()
	{
		_depthContainer.UpdateContainer();
	}
	
	public void SetActiveLevel(LEVEL level, bool isActive)
	{
		gameObject.SetActive(true);
		container.gameObject.SetActive(isActive);
	}

	public void AddChildToLevel(LEVEL level, Transform child)
	{
		child.parent = container;
		child.gameObject.layer = gameObject.layer;
	}

	private void SetActiveAll(bool isActive)
	{
		container.gameObject.SetActive(isActive);
	}

	/// <summary>
	/// When Instance builds the object, Awake runs inside AddComponent before container is
	/// assigned. The path lookup finds the child parented just before. The manager starts fully
	/// transparent.
	/// </summary>
	void Awake()
	{
		if(container == null)
		{
			container = GameObject.Find("SpineLevelManager/Container").transform;
		}
		
		_depthContainer = GetComponent<SpineDepthContainer>();
		_depthContainer.alpha = 0;
		_depthContainer.UpdateAlpha();
		_depthContainer.UpdateContainer();
	}
}
