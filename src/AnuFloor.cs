/*
 * A task with no behavior: every step returns true or does nothing, and Start and Update are
 * empty.
 */
using UnityEngine;
using L2Base;
using L2Task;
using L2MobTask;


public class AnuFloor : L2TaskSystemBase
{
	void Start()
    {
	
    }

    void Update()
    {
	
    }
    public override bool Back()
	{
		return true;
	}
	public override bool Farst()
	{
		return true;
	}
	public override void Final()
	{

	}
	public override void Hit()
	{

	}
	public override void Init()
	{

	}


	public override void pause(int level)
	{

	}
}
