/*
 * A LaserPartScript subclass with no members of its own, so all behavior is inherited.
 */
using UnityEngine;

public class TezcatlipocaLaser : LaserPartScript {
	
	
}
