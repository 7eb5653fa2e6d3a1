/*
 * Component whose Start and Update bodies are empty, so it adds no behaviour of its own.
 */
using UnityEngine;
using DG.Tweening;

public class Pettodex_Panel : MonoBehaviour 
{
	void Start()
	{
		
	}

	void Update()
	{

	}
}
