/*
 * Pairs a command type with a target. Behavior reads a Movement target as control axes and any
 * other target as an aim point.
 */
using System;
using UnityEngine;

public struct Command{
	public Vector3 target;
	public Type type;

	public enum Type {
		Primary, PrimaryNoCharge, PrimaryNoParry, PrimaryNoChargeNoParry, Secondary, Movement
	}

	public Command(Type type, Vector3 target = default(Vector3)) {
		this.type = type;
		this.target = target;
	}
}
