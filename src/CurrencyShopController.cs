/*
 * Opens the currency shop board scrolled to a chosen section and refreshes the diamond, energy,
 * revive and key displays. If the shop is already open, the scroller glides to the section;
 * otherwise it jumps there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class CurrencyShopController : MonoBehaviour
{
	public float firstChapterPosition;
	public RectTransform[] sliderChaptersRectTrans;
	public Transform scrollerTrans;

	static CurrencyShopController instance = null;
	public static CurrencyShopController Instance {
		get {
			if (instance == null) {
				
				instance = FindObjectOfType(typeof(CurrencyShopController)) as CurrencyShopController;
				
				if (instance == null) {
					return null;
				}	
			}
			
			return instance;
		}
	}
	public enum ShopType
	{
		TOP = -1,
		iaps,
		energy,
		hearts,
		diamonds,
		keys,
	}

	public void Show(ShopType type = ShopType.iaps)
	{
		if (BoardManager.Instance.currentBoard != BoardManager.Board.currencyShop) { // show first time board - "restore" daily bonus
			ReviveManager.Instance.ArrangeDailyBonusPopupAndCurrencyShop(true);
		}

		if (scrollerTrans) {
			Vector3 posTarget = scrollerTrans.localPosition;
			float offset = 0; 
			// Adds the height plus 20 for each active section up to and including the chosen one:
			// energy (1) with active sections 300 and 200 high gives 540, while TOP (-1) gives 0.
			for (int i = 0; i < sliderChaptersRectTrans.Length; i++) {
				if (i <= (int)type && sliderChaptersRectTrans [i].gameObject.activeSelf)
					offset += sliderChaptersRectTrans [i].rect.height + 20;
			}
			posTarget.y = firstChapterPosition + offset;
			if (BoardManager.Instance.currentBoard == BoardManager.Board.currencyShop) {
				StopCoroutine("LerpPosition");
				StartCoroutine("LerpPosition", posTarget);
			} else
				scrollerTrans.localPosition = posTarget;
		}
		BoardManager.Instance.SwitchBoard(BoardManager.Board.currencyShop);
		DiamondsManager.Instance.HandleShow();
		EnergyManager.Instance.HandleShow();
		ReviveManager.Instance.HandleShow();
		LevelKeysManager.Instance.HandleShow();
	}

	/// <summary>
	/// Each frame it covers a Time.deltaTime*4 fraction of the remaining distance and snaps once
	/// within 1 unit; a click stops it where it is.
	/// </summary>
	IEnumerator LerpPosition(Vector3 targetPos)
	{
		float speed = 4;

		do {
			scrollerTrans.localPosition = Vector3.Lerp(scrollerTrans.localPosition, targetPos, Time.deltaTime * speed);
			yield return null;
			//skip anim
			if (Input.GetMouseButtonDown (0)) {
				yield break;
			}
		} while (Vector3.Distance(scrollerTrans.localPosition, targetPos) > 1);

		//snap
		scrollerTrans.localPosition = targetPos;
	}
}
