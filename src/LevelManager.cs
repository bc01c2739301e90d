/*
 * Lays out blocks in rows of equal slots spanning the screen width. Each GenerateLevel call shifts
 * existing blocks down one row and fills a new top row, where each slot spawns a block by chance.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public Block BlockPrefab;
    public int BlocsPerLine = 5;
    public float BlocInterval = 0.5f;
    public float BlockSpawningChance = 0.5f;

    float _blocSize;

    System.Collections.Generic.List<Block> _blocks;

    void Awake()
    {
        // Screen width minus BlocsPerLine + 1 gaps, split evenly: a width of 5 with 0.5 gaps and 5
        // per line gives (5 - 3) / 5 = 0.4.
        _blocSize = (ScreenSize.GetScreenWorldWidth() - BlocInterval * (BlocsPerLine + 1)) / BlocsPerLine;
        _blocks = new System.Collections.Generic.List<Block>();
    }

    public void GenerateLevel(int level)
    {
        // Move Blocks, and remove destroyed blocks
        foreach (var b in _blocks.ToArray())
        {
            // Destroyed blocks compare equal to null in Unity, and looping over a copy lets them
            // be removed from the list mid-loop.
            if (b == null)
                _blocks.Remove(b);
            else
                b.transform.position -= new Vector3(0, BlocInterval + _blocSize, 0);
        }

        // Centre of the leftmost slot, one block size below the top row position.
        float x = (-ScreenSize.GetScreenWorldWidth() / 2) + BlocInterval + (_blocSize / 2);
        float y = (ScreenSize.GetScreenWorldHeight() / 2) - (BlocInterval + (_blocSize / 2)) - _blocSize;

        Vector3 iterateVector = new Vector3(x, y, 0);
        for (int i = 0; i < BlocsPerLine; i++)
        {
            // The float Random.Range includes both ends, so a chance of 1 fills every slot.
            if (Random.Range(0.0f, 1.0f) <= BlockSpawningChance)
            {
                Block newBlock = CreateBlockAt(iterateVector);
                newBlock.SetLife(level);
            }
            iterateVector = iterateVector + new Vector3(BlocInterval + _blocSize, 0, 0);
        }
    }

    public Block CreateBlockAt(Vector2 position)
    {
        Block block = Instantiate(BlockPrefab, position, Quaternion.identity);
        block.transform.localScale = Vector3.one * _blocSize;
        _blocks.Add(block);
        return block;
    }
}
