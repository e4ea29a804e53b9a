/*
 * Serializable holder for two floats, movementSpeed and backMoveCoeficient, editable in the
 * Inspector.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayerMovementProperties
{
	public float movementSpeed;
	public float backMoveCoeficient;
}
