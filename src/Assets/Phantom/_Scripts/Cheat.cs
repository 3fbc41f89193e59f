/*
 * Keeps the first Awake instance as a singleton that survives scene loads and holds a cheat-mode
 * flag and a battle log prefab.
 */
using UnityEngine;

public class Cheat : MonoBehaviour
{
	private bool isCheatMode = false;
	private static Cheat instance = null;

	[SerializeField]
	GameObject battleLogPref;

	public static Cheat Instance
	{
		get
		{
			return instance;
		}

		private set
		{
			instance = value;
		}
	}

	public GameObject BattleLogPref
	{
		get
		{
			return battleLogPref;
		}
	}

	public bool IsCheatMode
	{
		get
		{
			return isCheatMode;
		}

		set
		{
			// Every assignment calls ConnectionServicesManager, even when the value is unchanged:
			// true stops GPS, false starts it.
			isCheatMode = value;
			if (isCheatMode)
			{
				ConnectionServicesManager.Instance.StopGPS();
			}
			else
			{
				ConnectionServicesManager.Instance.StartGPS();
			}
		}
	}

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
