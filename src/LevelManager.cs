/*
 * Builds the playing field when the scene starts. It lays a square of (2·mapSize+1)² floor tiles
 * centred on the origin, a loop object at the origin, a ring of trees along the edge, scattered
 * trees and pickups. Free grid cells are tracked in one list that tree and pickup placement draw
 * from and shrink, so no two placed objects share a cell. The 7×7 square around the origin stays
 * clear. The static MapSize gives the size to Pickup and PlayerController through the instance set
 * in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Set in Start and cleared in OnDestroy; MapSize dereferences it, so MapSize needs a live
    /// LevelManager.
    /// </summary>
    private static LevelManager _instance;
    public int mapSize = 100;

    public GameObject TilePrefab;
    public GameObject LoopPrefab;
    public GameObject TreePrefab;

    public GameObject[] ObjectPrefabs;

    public int ItemsToPlace = 50;
    public int TreesToPlace = 50;

    public GameObject TileContainer;
    public GameObject DecorationContainer;

    public static int MapSize
    {
        get { return _instance.mapSize; }
    }

    // Start is called before the first frame update
    void Start()
    {
        _instance = this;
        // Bounds are inclusive: mapSize 100 gives 201 by 201 = 40401 tiles, from -100 to 100 on
        // each axis.
        for (int x = -mapSize; x <= mapSize; x++)
        {
            for (int y = -mapSize; y <= mapSize; y++)
            {
                Instantiate(TilePrefab, new Vector3(x, y, 0), Quaternion.identity, TileContainer.transform);
            }
        }
        Instantiate(LoopPrefab, new Vector3(0f, 0f, 0f), Quaternion.identity, DecorationContainer.transform);

        PlaceItems();
    }

    private void PlaceItems()
    {
        // Candidate cells stay two cells in from each edge, so with mapSize 100, x and y run from
        // -98 to 98.
        List<Vector2> ValidPositions = new List<Vector2>();
        for (int x = -mapSize + 2; x <= mapSize - 2; x++)
        {
            for (int y = -mapSize + 2; y <= mapSize - 2; y++)
            {
                // Leaves out the square from -3 to 3 on both axes, around the loop object at the
                // origin.
                if (x < -3 || x > 3 || y < -3 || y > 3)
                    ValidPositions.Add(new Vector2(x, y));
            }
        }

        // Trees
        for (int x = -mapSize + 1; x <= mapSize - 1; x += 2)
        {
            // Border trees go in every second column along the bottom row (y = -mapSize+1) and the
            // top row, each with a random spin about z.
            Quaternion rot = Quaternion.AngleAxis(Random.Range(0f, 360f), new Vector3(0f, 0f, 1f));
            Vector2 pos = new Vector2(x, -mapSize + 1);
            Instantiate(TreePrefab, pos, rot, TileContainer.transform);
            
            rot = Quaternion.AngleAxis(Random.Range(0f, 360f), new Vector3(0f, 0f, 1f));
            pos = new Vector2(x, mapSize - 1);
            Instantiate(TreePrefab, pos, rot, TileContainer.transform);
        }
        // Side columns start at -mapSize+3, skipping the corner cells the row loop already filled.
        for (int y = -mapSize + 3; y <= mapSize - 3; y += 2)
        {
            Quaternion rot = Quaternion.AngleAxis(Random.Range(0f, 360f), new Vector3(0f, 0f, 1f));
            Vector2 pos = new Vector2(-mapSize + 1, y);
            Instantiate(TreePrefab, pos, rot, TileContainer.transform);

            rot = Quaternion.AngleAxis(Random.Range(0f, 360f), new Vector3(0f, 0f, 1f));
            pos = new Vector2(mapSize - 1, y);
            Instantiate(TreePrefab, pos, rot, TileContainer.transform);
        }

        // Each scattered tree also removes its 3×3 neighbourhood from the candidates, so later
        // trees and pickups keep at least one cell of space from it.
        for (int i = 0; i < TreesToPlace; i++)
        {
            int index = Random.Range(0, ValidPositions.Count);
            Vector2 pos = ValidPositions[index];
            for (int x = -1; x < 2; x++)
            {
                for (int y = -1; y < 2; y++)
                {
                    if (ValidPositions.Contains(pos + new Vector2(x, y)))
                        ValidPositions.Remove(pos + new Vector2(x, y));
                }
            }
            Quaternion rot = Quaternion.AngleAxis(Random.Range(0f, 360f), new Vector3(0f, 0f, 1f));
            Instantiate(TreePrefab, pos, rot, TileContainer.transform);
        }

        // Every prefab is placed once first, on any free cell and ignoring its distance limits, so
        // each kind appears at least once.
        for (int i = 0; i < ObjectPrefabs.Length; i++)
        {
            int index = Random.Range(0, ValidPositions.Count);
            Vector2 pos = ValidPositions[index];
            ValidPositions.RemoveAt(index);
            Instantiate(ObjectPrefabs[i], pos, Quaternion.identity, DecorationContainer.transform);
        }

        // The remaining ItemsToPlace minus the prefab count are random prefabs; 50 items and 5
        // prefabs give 45 more, and a smaller ItemsToPlace gives none.
        for (int i = 0; i < ItemsToPlace - ObjectPrefabs.Length; i++)
        {
            int prefab = Random.Range(0, ObjectPrefabs.Length);
            Pickup p = ObjectPrefabs[prefab].GetComponent<Pickup>();
            float maxDistFromOrigin = p.maxDistanceFromOrigin;
            // Caps the ring at the map's half-diagonal, MapSize times about √2, the farthest a
            // cell can be from the origin; 100 gives 141.4.
            if (maxDistFromOrigin > MapSize * 1.414f)
                maxDistFromOrigin = MapSize * 1.414f;

            Vector2 pos = new Vector2();
            float dist = 100f;
            // Samples free cells until one lies within the prefab's ring, min ≤ distance ≤ max; a
            // cell is removed only once accepted.
            do
            {
                int index = Random.Range(0, ValidPositions.Count);
                pos = ValidPositions[index];
                dist = pos.magnitude;
            } while (dist < p.minDistanceFromOrigin || dist > maxDistFromOrigin);

            // Removed by value, since the accepted cell's index is not kept outside the loop.
            ValidPositions.Remove(pos);
            Instantiate(ObjectPrefabs[prefab], pos, Quaternion.identity, DecorationContainer.transform);
        }
    }

    private void OnDestroy()
    {
        // Clears the static handle so MapSize no longer goes through this component once it is
        // destroyed.
        _instance = null;
    }

    public void Menu()
    {
        // Uses different PlayMusic arguments from GameManager.Menu and also loads scene 0.
        SoundManager.Instance.PlayMusic("Title", true, 1f);
        SceneManager.LoadScene(0);
    }
}
