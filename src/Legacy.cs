/*
 * Drops a reward at this object's position when SpawnLegacy is called: a random number of gold
 * pieces pushed outward in random directions, a score popup given the score value, and that score
 * added through GamingUI.
 */
using UnityEngine;
using UnityEngine.Events;

public class Legacy : MonoBehaviour
{
	public GameObject goldPrefab;
	public int minGoldNum;
	public int maxGoldNum;
	public int score;
	public GameObject scorePrefab;

	// Start is called before the first frame update
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	public void SpawnLegacy()
	{
		if(goldPrefab !=null)
		{
			// Adding 1 makes maxGoldNum inclusive for the integer Random.Range.
			int goldNum = Random.Range(minGoldNum, maxGoldNum + 1);
			for (int i = 0; i < goldNum; i++)
			{
				GameObject obj = Instantiate(goldPrefab, transform.position, Quaternion.identity);
				Vector2 dir = Random.insideUnitCircle.normalized;
				// Integer arguments give a whole-number force from 50 to 79.
				float force = Random.Range(50, 80);
				obj.GetComponent<Rigidbody2D>().AddForce(dir * force);
			}
		}
		if (scorePrefab != null)
		{
			GameObject obj = Instantiate(scorePrefab, transform.position, Quaternion.identity);
			obj.SendMessage("SetScore", score, SendMessageOptions.DontRequireReceiver);
			Vector2 dir = Random.insideUnitCircle.normalized;
			obj.GetComponent<Rigidbody2D>().AddForce(dir * 30);
		}
        // The score is added even when neither prefab is set.
        GamingUI.Instance.AddScore(score);
	}
}
