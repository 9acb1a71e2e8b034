/*
 * Holds one wave's settings: a position, min and max bounds for distance, speed, size and
 * strength, a colour and a sound.
 */
using UnityEngine;
using System;

[Serializable]
public struct WaveConfig
{
	public Vector3 Position;
	public float MaxDistance;
	public float MinDistance;
	public float MaxWaveSpeed;
	public float MinWaveSpeed;
	public float MaxWaveSize;
	public float MinWaveSize;
	public float MaxWaveStrength;
	public float MinWaveStrength;
	public Color WaveColor;
	public AudioClip WaveSound;
}
