using UnityEngine;

/// <summary>
/// Holds the curtain animation frozen from initCartain until the task system reports it is running
/// again.
/// </summary>
public class MapCartain : MonoBehaviour
{
	public Animator			cartainAnime;	// 幕アニメ

	private L2Base.L2System sys;
	private bool			cartainStop;	// 表示幕動作停止

	// Use this for initialization
	void Start ()
	{
		sys = GameObject.Find( "GameSystem" ).GetComponent<L2Base.L2System>();
		cartainStop = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Only a curtain stopped by initCartain is resumed, and only once task running mode is on.
		if( ( cartainStop ) && ( sys.getTaskRuningMode() ) )
		{
			cartainStop = false;
			cartainAnime.speed = 1.0f;
		}
	}

	public void initCartain()
	{
		cartainStop = true;
		cartainAnime.speed = 0.0f;
	}
}
