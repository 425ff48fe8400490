/*
 * Registers this object's Text with DiamondsManager so it always shows the gem balance.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiamondsTextHandler : MonoBehaviour
{
    void Awake()
	{
        DiamondsManager.Instance.RegisterDiamondText(GetComponent<Text>());
    }	
}
