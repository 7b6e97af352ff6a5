/*
 * Keeps exactly one of seven preview objects visible. Each Enable method turns its own object on
 * and the other six off, so the methods can be called in any order and the last call wins.
 */
using UnityEngine;
using DG.Tweening;

public class ShopPreview : MonoBehaviour {

	/// <summary>
	/// Every Enable method sets all seven of these references, so each one must be assigned in the
	/// inspector. An eighth object would need a new method and a false line added to each of the
	/// seven existing methods.
	/// </summary>
	public GameObject flash;
	public GameObject spiderman;
	public GameObject hulk;
	public GameObject aquaman;
	public GameObject antman;
	public GameObject superman;
	public GameObject invisible;

	public void EnableFlash() {
		flash.SetActive (true);
		spiderman.SetActive (false);
		hulk.SetActive (false);
		aquaman.SetActive (false);
		antman.SetActive (false);
		superman.SetActive (false);
		invisible.SetActive (false);
	}

	public void EnableSpiderman() {
		flash.SetActive (false);
		spiderman.SetActive (true);
		hulk.SetActive (false);
		aquaman.SetActive (false);
		antman.SetActive (false);
		superman.SetActive (false);
		invisible.SetActive (false);
	}

	public void EnableHulk() {
		flash.SetActive (false);
		spiderman.SetActive (false);
		hulk.SetActive (true);
		aquaman.SetActive (false);
		antman.SetActive (false);
		superman.SetActive (false);
		invisible.SetActive (false);
	}

	public void EnableAquaman() {
		flash.SetActive (false);
		spiderman.SetActive (false);
		hulk.SetActive (false);
		aquaman.SetActive (true);
		antman.SetActive (false);
		superman.SetActive (false);
		invisible.SetActive (false);
	}

	public void EnableAntman() {
		flash.SetActive (false);
		spiderman.SetActive (false);
		hulk.SetActive (false);
		aquaman.SetActive (false);
		antman.SetActive (true);
		superman.SetActive (false);
		invisible.SetActive (false);
	}

	public void EnableSuperman() {
		flash.SetActive (false);
		spiderman.SetActive (false);
		hulk.SetActive (false);
		aquaman.SetActive (false);
		antman.SetActive (false);
		superman.SetActive (true);
		invisible.SetActive (false);
	}

	public void EnableInvisible() {
		flash.SetActive (false);
		spiderman.SetActive (false);
		hulk.SetActive (false);
		aquaman.SetActive (false);
		antman.SetActive (false);
		superman.SetActive (false);
		invisible.SetActive (true);
	}
}
