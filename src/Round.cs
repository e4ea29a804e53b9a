/*
 * Round type that counts fixed-update frames from OnStart onward and converts the configured round
 * length into a frame count.
 */
using UnityEngine;
using System.Collections.Generic;

public class Round : IRound{

    private int _localFrame;

    private int _roundStartFrame;
    
    private List<PlayerController> _playerControllerList;
    
	private int _roundDurationFrames
	{
		// Seconds divided by the fixed step, truncated by the int cast; for example, 60 s at 0.02
		// s per step gives 3000 frames.
		get { return (int) (GameData.roundDuration / Time.fixedDeltaTime); }
	}
	
    void OnStart()
    {
        _localFrame = 0;
    }

    void OnFixedUpdate()
    {
        _localFrame++;
    }
}
