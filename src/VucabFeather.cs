/*
 * Every hook is empty, and the update hooks just return true.
 */
using L2MobTask;

public class VucabFeather : GroundCharacter
{
    public override bool groundFirst() { return true; }
    public override bool groundBack() { return true; }
    public override void groundInit() { }
    public override void resetActionCharacter(bool total_reset) { }
}
