using UnityEngine;

public class IsDeserializing : MonoBehaviour
{	
	void Awake()
	{
		// Logs the flag in both Awake and Start so the two can be compared.
		Debug.Log(GetComponent<UniqueIdentifier>().IsDeserializing.ToString());
	}
	
	void Start()
	{
		Debug.Log("Start " + GetComponent<UniqueIdentifier>().IsDeserializing.ToString());
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
