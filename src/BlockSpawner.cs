/*
 * Places blocks at random non-overlapping spots inside BlockZone and tracks them in a list used
 * for total life, saving and the all-destroyed event. StartSpawn first recreates saved blocks,
 * then starts a loop that adds one block every BlockSpawnInterval. CreateBlocks adds a burst
 * instead. A failed placement search returns the zero vector, and callers then skip that block.
 * BlocksData and BlockData are the serializable snapshot read and written through PlayerData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class BlockSpawner : MonoBehaviour
{
	[SerializeField]
	private Block BlockPrefab;
	[SerializeField]
	private float BlockSpawnInterval = 1f;
	[SerializeField]
	private float BlockSize = 0.8f;
	[SerializeField]
	private float BlockSizeInterval = 0.5f;
	[SerializeField]
	private BoxCollider2D BlockZone;
	private List<Block> _blocks;
	public event Action OnAllBlocksDestroyed;
	public event Action<int, double, int> OnAllBlocksCreated;

	private void Awake()
	{
		_blocks = new List<Block>();
	}

	public void StartSpawn() {
		LoadBlocksFromData(PlayerData.GetBlocks());
		StartCoroutine(SpawnBlocks());
	}

	public double GetTotalBlocksLife()
	{
		double total = 0;
		foreach (var block in _blocks) {
			total += block.GetLife();
		}
		return total;
	}

	public void LoadBlocksFromData(BlocksData data) {
		if (data == null) return;
		// Each restored block gets its saved Life as both its current and its maximum life.
		foreach (var block in data.Blocks)
			CreateBlockAtPositionWithLife(block.Position, block.Life);
	}

	public void CreateBlocks(int count, double life)
	{
		StartCoroutine(BlockCreation(count, life, 0.05f));
	}

	private IEnumerator BlockCreation(int count, double life, float interval) {
		int total = 0;
		for (var i = 0; i < count; i++)
		{
			Vector3 randomPosition = GetRandomNonOverlappingPosition();
			if (randomPosition != Vector3.zero) {
				CreateBlockAtPositionWithLife(randomPosition, life);
				total++;
			}
			// The wait follows every attempt, whether or not a block was placed.
			yield return new WaitForSeconds(interval);
		}
		if (OnAllBlocksCreated != null)
			OnAllBlocksCreated(count, life, total);
	}

	public BlocksData GetBlocksData() {
		BlocksData blocksData = new BlocksData();
		foreach (var block in _blocks) {
			blocksData.Blocks.Add(new BlockData() {
				Position = block.transform.position, 
				Life = block.GetLife(),
				MaxLife = block.GetMaxLife()
			});
		}
		return blocksData;
	}

	private IEnumerator SpawnBlocks()
	{
		yield return null;
		while (true) {
			CreateBlockAtRandomPositionWithLife(GameManager.Instance.GetCurrentBlocksLife());

			// This is a realtime wait, so the spawn rate does not follow Time.timeScale.
			yield return new WaitForSecondsRealtime(BlockSpawnInterval);
		}
	}

	private Vector2 GetRandomNonOverlappingPosition() {
		// Find zero or one free space to spawn a new block
		var center = BlockZone.bounds.GetRandomPosition(BlockSize + 0.15f);
		int lim = 500;
		// lim-- runs only after an overlap. Starting at 500, this allows 500 retries. After the
		// last retry lim ends at -1 and the zero vector is returned.
		while (OverlapCircle(center, BlockSize) && lim-- > 0) {
			center = BlockZone.bounds.GetRandomPosition(BlockSize + 0.15f);
		}
		if (lim < 0) 
			return Vector2.zero;
		return center;
	}

	public bool PointIsInGame(Vector3 point){
		return BlockZone.bounds.Contains(point);
	}

	private void CreateBlockAtPositionWithLife(Vector3 position, double life){
		var newBlock = Instantiate(BlockPrefab, position, Quaternion.identity);
		newBlock.transform.SetParent(transform, true);
		newBlock.SetLife(life);
		newBlock.SetMaximumLife(life);
		newBlock.transform.localScale = Vector3.one * BlockSize;
		newBlock.OnBlockHit += GameManager.Instance.IncrementScore;
		newBlock.OnBlockHit += GameManager.Instance.IncrementXp;
		newBlock.OnBlockDestroyed += RemoveBlock;
		_blocks.Add(newBlock); 
	}

	private void CreateBlockAtRandomPositionWithLife(double life){
		var position = GetRandomNonOverlappingPosition();
		if (position != Vector2.zero)
			CreateBlockAtPositionWithLife(position, life);
	}

	private bool OverlapCircle(Vector2 center, float radius) {
		foreach (var block in _blocks) {
			float distance = Vector2.Distance(block.transform.position, center);
			// Two centers count as overlapping within radius plus BlockSizeInterval. With 0.8 and
			// 0.5, any block closer than 1.3 units rules the spot out.
			if (distance <= radius + BlockSizeInterval)
				return true;
		} 
		return false;
	}

	private void RemoveBlock(Block block)
	{
		if (_blocks.Contains(block))
			_blocks.Remove(block);

		// Notify that all blocks are destroyed
		if (_blocks.Count == 0 && OnAllBlocksDestroyed != null)
			OnAllBlocksDestroyed();
	}
}

[System.Serializable]
public class BlocksData {
	public List<BlockData> Blocks;

	public BlocksData()
	{
		Blocks = new List<BlockData>();
	}
}

[System.Serializable]
public class BlockData
{
	public double Life;
	public double MaxLife;
	public Vector3 Position;
}
