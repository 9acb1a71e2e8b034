/*
 * Runs up to ten waves at once, growing outward, as shader parameters. SpawnWave takes a free id
 * from a queue and stores the wave's config with its runtime state in the slot for that id. Update
 * advances each active wave and writes its strength, size, centre and distance into every cached
 * renderer's material under id-suffixed property names. When a wave passes its maximum distance,
 * its slot is emptied, the id is queued again, its strength is zeroed, and IsDone is set for
 * anyone holding the runtime object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WaveRuntimeConfig
{
    public int Id;
    public float CurrentDistance;
    public bool IsDone = false;
}

/// <summary>
/// A struct, so array entries can be nullable and null can mark a free slot.
/// </summary>
public struct Tuple<T, W>
{
    public T A;
    public W B;
}

public class WaveManager : MonoBehaviour
{
    // References
    private Renderer[] renderers;
    /// <summary>
    /// Indexed by wave id. A null entry means the id is free.
    /// </summary>
    private Tuple<WaveConfig, WaveRuntimeConfig>?[] wavesWithDistance;
    private Queue<int> freeIds;

    // Singleton
    public static WaveManager Instance;

    private AudioSource audioSource;

    public event Action<WaveConfig, WaveRuntimeConfig> OnWaveStart;

    private void Awake()
    {
        // A second instance destroys itself and throws, leaving the first as Instance.
        if (Instance != null)
        {
            Destroy(this);
            throw new UnityException("Trying to start a second WaveManager.");
        }
        Instance = this;
        wavesWithDistance = new Tuple<WaveConfig, WaveRuntimeConfig>?[10];

        // Renderers are gathered only once here, so any created later never receive wave
        // parameters.
        renderers = FindObjectsOfType<Renderer>();
        freeIds = new Queue<int>(10);
        for (int i = 0; i < 10; ++i)
        {
            freeIds.Enqueue(i);
            // Every slot starts with zero strength, so no wave shows before one is spawned.
            ResetWave(i);
        }

        audioSource = GetComponent<AudioSource>();
    }

    private void ResetWave(int i)
    {
        foreach (Renderer renderer in renderers)
        {
            renderer.material.SetFloat("_WaveStrength" + i, 0);
        }
    }

    private void Update()
    {
        foreach (var wave in wavesWithDistance)
        {
            // A wave whose MaxDistance is not positive is never advanced, so its slot stays taken.
            if (wave != null && wave.Value.A.MaxDistance > 0)
            {
                HandleWave(wave.Value.A, wave.Value.B);
                continue;
            }
        }
    }

    private void HandleWave(WaveConfig wave, WaveRuntimeConfig runtimeConfig)
    {
        // Progress runs from 0 at MinDistance to 1 at MaxDistance. For example, with 0 to 10 and a
        // current distance of 5, progress is 0.5 and the speed is halfway between the two wave
        // speeds.
        float lerpValue = (runtimeConfig.CurrentDistance - wave.MinDistance) / (wave.MaxDistance - wave.MinDistance);
        runtimeConfig.CurrentDistance += Time.deltaTime * Mathf.Lerp(wave.MinWaveSpeed, wave.MaxWaveSpeed, lerpValue);

        if (runtimeConfig.CurrentDistance > wave.MaxDistance)
        {
            wavesWithDistance[runtimeConfig.Id] = null;
            freeIds.Enqueue(runtimeConfig.Id);
            ResetWave(runtimeConfig.Id);
            runtimeConfig.IsDone = true;
            return;
        }

        float waveStrength = Mathf.Lerp(wave.MinWaveStrength, wave.MaxWaveStrength, lerpValue);
        float waveSize = Mathf.Lerp(wave.MinWaveSize, wave.MaxWaveSize, lerpValue);
        foreach (Renderer renderer in renderers)
        {
            renderer.material.SetFloat("_WaveStrength" + runtimeConfig.Id, waveStrength);
            renderer.material.SetFloat("_WaveSize" + runtimeConfig.Id, waveSize);
            renderer.material.SetVector("_WaveCenter" + runtimeConfig.Id, wave.Position); 
            renderer.material.SetFloat("_WaveDistance" + runtimeConfig.Id, runtimeConfig.CurrentDistance); 
        }
    }

    public WaveRuntimeConfig SpawnWave(WaveConfig config)
    {
        // Returns null when all ten ids are in use, so callers must handle a refused wave.
        if (freeIds.Count <= 0)
        {
            return null;
        }

        var id = freeIds.Dequeue();
        var runtimeConfig = new WaveRuntimeConfig { Id = id, CurrentDistance = config.MinDistance, IsDone = false };
        wavesWithDistance[id] = new Tuple<WaveConfig, WaveRuntimeConfig> { A = config, B = runtimeConfig};

        // Handlers run after the slot is filled, so the runtime config they receive is already
        // live.
        if (OnWaveStart != null)
        {
            OnWaveStart(config, runtimeConfig);
        }

        if (config.WaveSound != null)
        {
            audioSource.PlayOneShot(config.WaveSound);
        }

        return runtimeConfig;
    }

}
