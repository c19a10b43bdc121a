/*
 * A GuardianFinisher subclass that adds nothing. Its constructor only calls the base constructor.
 */
using UnityEngine;

public class LastBossFinisher : GuardianFinisher {
	
	public LastBossFinisher():base(){
	}	
}
