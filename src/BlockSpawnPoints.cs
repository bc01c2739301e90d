/*
 * Keeps a fixed set of spawn points filled with blocks. Each frame, if any point is free, one is
 * picked at random, taken off the free list and given a new block whose life comes from
 * GameManager. When that block is destroyed, its stored index maps back to its point, which
 * becomes free again. With four free points, all four fill over the next four frames.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BlockSpawnPoints : MonoBehaviour {
    public Block BlockPrefab;
    public Transform[] SpawnPoints;
    public float BlockSize = 0.8f;

    private List<Transform> _availableSpawnPoints;
    private Block[] _blocks; 

    private void Awake()
    {
        _blocks = new Block[SpawnPoints.Length];
        _availableSpawnPoints = new List<Transform>();
        _availableSpawnPoints.AddRange(SpawnPoints);    
    }

    private void Update()
    {
        CreateBlockAtRandomSpawnPosition();
    }

    private void CreateBlockAtRandomSpawnPosition()
    {
        if (!HasAvailableSpawnPoint()) return;
        var spawnPoint = GetRandomSpawnPoint();
        // The index is read before removal because it is the block's only link back to its point
        // in SpawnPoints.
        var index = GetIndexOfSpawnPoint(spawnPoint);
        RemoveSpawnPoint(spawnPoint);
           
        var newBlock = Instantiate(BlockPrefab, spawnPoint.position, Quaternion.identity);
        
		newBlock.SetLife(GameManager.Instance.GetCurrentBlocksLife());
		newBlock.SetMaximumLife(GameManager.Instance.GetCurrentBlocksLife());
		newBlock.transform.localScale = Vector3.one * BlockSize;

        newBlock.OnBlockHit += GameManager.Instance.IncrementScore;
		newBlock.OnBlockHit += GameManager.Instance.IncrementXp;
        newBlock.OnBlockDestroyed += AddToSpawnPoints;
        newBlock.SetSpawnPointIndex(index);
        _blocks[index] = newBlock;
    }

    private void RemoveSpawnPoint(Transform spawnPoint)
    {
        if (_availableSpawnPoints.Contains(spawnPoint))
            _availableSpawnPoints.Remove(spawnPoint);
    }

    private int GetIndexOfSpawnPoint(Transform spawnPoint)
    {
        for (var i = 0; i < SpawnPoints.Length; i++)
            if (SpawnPoints[i] == spawnPoint)
                return i;
        throw new Exception($"GetIndexOfSpawnPoint: index is negative");
    }

    private bool HasAvailableSpawnPoint()
    {
        return _availableSpawnPoints.Count > 0;
    }

    private Transform GetRandomSpawnPoint()
    {
        if (_availableSpawnPoints.Count > 0)
            return _availableSpawnPoints[UnityEngine.Random.Range(0, _availableSpawnPoints.Count)];
        throw new Exception("GetRandomSpawnPoint: availableSpawnPoints is empty");
    }

    private void AddToSpawnPoints(Block block)
    {
        var spawnPoint = SpawnPoints[block.GetSpawnPointIndex()];
        // The Contains check keeps a point from being listed twice, which would raise its odds of
        // being picked.
        if (!_availableSpawnPoints.Contains(spawnPoint))
            _availableSpawnPoints.Add(spawnPoint);
    }
}
