/*
 * Empty component whose Start and Update hooks do nothing.
 */
using UnityEngine;

public class LeaderboardServices : MonoBehaviour
{
	void Start()
	{

	}

	void Update()
	{

	}
}
