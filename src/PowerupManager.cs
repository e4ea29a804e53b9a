/*
 * Keeps track of which pickups in a fixed array are active and syncs that over Photon. The master
 * client picks random inactive slots on a frame schedule and serializes the flag array, and other
 * clients overwrite their flags from the stream. Every client then compares the flags with the
 * previous step's copy and toggles objects only on a change. Pickups are decided by the master,
 * which hides the box and tells the player by RPC which ability to grant.
 */
using UnityEngine;

public class PowerupManager : Photon.MonoBehaviour
{
    static PowerupManager _instance;

	public GameObject[] _powerupGameObjects;

	bool doSpawn;
	int nextSpawnFrame;

	bool[] activePowerups;
	bool[] prevActivePowerups;

	[SerializeField]
	public float powerupRespawnTime = 5;

	[SerializeField]
	public float numberOfSpawns = 1;

	int[] inactiveIndices;

	private PowerupManager()
	{
	}

	/// <summary>
	/// Respawn time in fixed steps: 5 s at a 0.02 step is 250 frames.
	/// </summary>
	private int powerupRespawnFrames { get { return (int)(powerupRespawnTime / Time.fixedDeltaTime); } }

    public static PowerupManager instance
    {
        get
        {
            if (_instance == null)
            {
                // Looked up lazily on first use and then cached.
                _instance = GameObject.FindObjectOfType(typeof(PowerupManager)) as PowerupManager;
            }
            return _instance;
        }
    }

	public void Start()
	{
		activePowerups = new bool[_powerupGameObjects.Length];
		prevActivePowerups = new bool[_powerupGameObjects.Length];
		inactiveIndices = new int[_powerupGameObjects.Length];
		
		for(int i = 0; i < _powerupGameObjects.Length; i++)
		{
			_powerupGameObjects[i].SetActive(false);

			// Each Powerup learns its slot so its trigger can report back.
			_powerupGameObjects[i].GetComponent<Powerup>().powerupIndex = i;
		}
		for(int i = 0; i < activePowerups.Length; i++)
		{
			activePowerups[i] = false;
		}
	}

	public void FixedUpdate()
	{
		if(PhotonNetwork.isMasterClient)
		{
			if(doSpawn && GameManager.instance.getServerFrame() >= nextSpawnFrame)
			{
				// The count is a float, so a value of 1.5 runs two spawn attempts, since both 0
				// and 1 are below it.
				for(int spawnIteration = 0; spawnIteration < numberOfSpawns; spawnIteration++)
				{
					int counter = 0;
					for(int i = 0; i < activePowerups.Length; i++)
					{
						if(!activePowerups[i])
						{
							inactiveIndices[counter++] = i;
						}
					}

					// With every slot active the attempt is skipped, but the schedule still
					// advances.
					if(counter == 0)
						continue;

					ShowPowerup(inactiveIndices[Random.Range(0, counter)]);
				}

				nextSpawnFrame = GameManager.instance.getServerFrame() + powerupRespawnFrames;
			}
		}

		// Runs on all clients so that flags received from the network turn objects on or off.
		for(int i = 0; i < activePowerups.Length; i++)
		{
			if(activePowerups[i] && !prevActivePowerups[i])
			{
				_powerupGameObjects[i].SetActive(true);
				prevActivePowerups[i] = true;
			}
			else if(!activePowerups[i] && prevActivePowerups[i])
			{
				_powerupGameObjects[i].SetActive(false);
				prevActivePowerups[i] = false;
			}
		}
	}

	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			// The length goes first so the reader knows how many flags follow.
			int sendLength = activePowerups.Length;
			stream.Serialize(ref sendLength);
			for (int i = 0; i < sendLength; i++)
			{
				bool isActive = activePowerups[i];
				
				stream.Serialize(ref isActive);
			}
		}
		else
		{
			int recLength = 0;
			stream.Serialize(ref recLength);
			// Reads at most as many flags as the local array holds.
			int count = Mathf.Min(recLength, activePowerups.Length);
			for (int i = 0; i < count; i++)
			{
				bool recvIsActive = false;
				
				stream.Serialize(ref recvIsActive);
				activePowerups[i] = recvIsActive;
			}
		}
	}

	void ShowPowerup(int index)
	{
		activePowerups[index] = true;
		_powerupGameObjects[index].SetActive(true);
	}

	void HidePowerup(int index)
	{
		activePowerups[index] = false;
		_powerupGameObjects[index].SetActive(false);
	}

    public bool PickedupPowerup(int index, Collider other)
    {
		if(PhotonNetwork.isMasterClient)
		{
			// Dead players cannot pick up, and non-master clients always get false.
			if (!other.GetComponent<PlayerStatus>().isDead)
			{
				PlayerAbilities playerAbilities = other.GetComponent<PlayerAbilities>();

				HidePowerup(index);
				int powerupIndex = Random.Range(0, other.GetComponent<PlayerAbilities>()._powerups.Length);

				// The RPC to all clients carries the chosen index into the player's _powerups
				// array.
				other.GetComponent<PhotonView>().RPC("RpcPickedupPowerup",PhotonTargets.All, powerupIndex);

				return true;
			}
		}
		return false;
    }

	public void StartSpawn()
	{
		doSpawn = true;

		// The first spawn waits one full respawn interval from now.
		nextSpawnFrame = GameManager.instance.getServerFrame() + powerupRespawnFrames;
	}

	public void StopSpawn()
	{
		doSpawn = false;	
	}
}
