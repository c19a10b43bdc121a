// The field bosses' host part (the multi-part bosses and the field bosses that are not guardians): the script execution
// order of the project settings that their parts rely on.
using UnityEngine;

public static partial class GameHost
{
    // The heads and necks whose own Start (initTask) must have run before their body's groundInit hands them their
    // parent and reaches into their sprite containers (Cerberus, Orthrus, Chimera, Hydra, Ladon): ordered first, as the
    // project's Script Execution Order does.
    static readonly System.Type[] PartsFirst = { typeof(CerberusNeck), typeof(OrthrusHead), typeof(ChimeraHead), typeof(HydraNeck), typeof(LadonSnake) };

    static void SetScriptExecutionOrder()
    {
        foreach (System.Type t in PartsFirst) Host.ExecutionOrder[t] = -100;
    }
}
