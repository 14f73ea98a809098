/*
 * A board block that tracks whether it is selected and whether it is free to pick, and shows that
 * through one of the materials held by GameplayManager. UpdateCanSelectedStatus casts rays against
 * other blocks to set CanSelected and to collect the blocks beside it, which ShakeNeighbors later
 * shakes. DestroyBlock takes the block off the board and starts a falling coroutine that hides it.
 * ReviveBlock stops that coroutine and puts the block back at its blockPoint with a scale-up
 * tween.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Random = UnityEngine.Random;

public class Block : MonoBehaviour
{
	public TypeBlock typeBlock;

	/// <summary>
	/// ReviveBlock copies this object's position and rotation, so it must be assigned before any
	/// revive.
	/// </summary>
	[HideInInspector] public BlockPoint blockPoint;
	[HideInInspector] public Renderer rendererBlock;

	/// <summary>
	/// The BoxCollider's local size, read once in Awake; x sets the length of every ray, and x and
	/// z set how far the front rays sit from the centre.
	/// </summary>
	private Vector3 boxColliderSize;

	public Transform cachedTransform;

	public bool IsSelected { get; private set; }

	/// <summary>
	/// Set only by UpdateCanSelectedStatus, so it stays false until that method first runs.
	/// </summary>
	public bool CanSelected { get; private set; }

	/// <summary>
	/// DestroyBlock clears this and ReviveBlock sets it; CameraDragZoom frames only blocks where it
	/// is true.
	/// </summary>
	public bool OnBoard { get; set; }

	void Awake ()
	{
		cachedTransform = transform;
		boxColliderSize = GetComponent<BoxCollider>().size;
		rendererBlock = GetComponent<Renderer>();
	}

	public override string ToString ()
	{
		return cachedTransform + " " + rendererBlock + " " + OnBoard;
	}

	public void SetSelected (bool selected, bool isHighlightingMode = false)
	{
		IsSelected = selected;
		UpdateMaterialBlock(isHighlightingMode);
	}

	/// <summary>
	/// In highlight mode a block that cannot be selected gets the unhighlight material even when
	/// selected; e.g. highlight on, CanSelected false, IsSelected true gives unhighlight, while
	/// highlight off gives selected.
	/// </summary>
	public void UpdateMaterialBlock (bool isHighlight)
	{
		if (isHighlight)
		{
			if (CanSelected)
			{
				rendererBlock.material = IsSelected
					? GameplayManager.Instance.selectedMaterial
					: GameplayManager.Instance.normalMaterial;
			}
			else
			{
				rendererBlock.material = GameplayManager.Instance.unhighlightMaterial;
			}
		}
		else
		{
			rendererBlock.material = IsSelected
				? GameplayManager.Instance.selectedMaterial
				: GameplayManager.Instance.normalMaterial;
		}
	}

	public void DestroyBlock ()
	{
		//Reset selecting and board status
		SetSelected(false);
		OnBoard = false;
		//Falling down and hide
		StartCoroutine(FallingDown());
	}

	public void ReviveBlock (bool isHighlightingMode, float duration)
	{
		// Stops a running FallingDown, which would otherwise finish its frames and deactivate the
		// block that was just revived.
		StopAllCoroutines();
		//Reset layer and position
		gameObject.layer = LayerMask.NameToLayer("Block");
		transform.position = blockPoint.transform.position;
		transform.rotation = blockPoint.transform.rotation;

		gameObject.SetActive(true);
		//Update status
		SetSelected(false, isHighlightingMode);
		OnBoard = true;
		//Running animation show
		transform.localScale = new Vector3(0, 0, 0);
		transform.DOScale(1, duration);
	}

	private IEnumerator FallingDown ()
	{
		this.gameObject.layer = LayerMask.NameToLayer("FallingBlock");
		//Run rotate and move down coroutine
		var fallingSpeed = Random.Range(30, 40);
		var fallingRotate = Random.Range(40, 45);
		var vectorRotation = new Vector3(Random.Range(0, 90), Random.Range(0, 90), Random.Range(0, 90));

		transform.position += Vector3.back * 20;
		// The fall lasts a fixed 200 frames, so its time depends on frame rate; at 60 fps it takes
		// about 3.3 s and a speed of 30 covers about 100 units.
		for (int i = 0; i < 200; i++)
		{
			transform.Translate(Vector3.down * fallingSpeed * Time.deltaTime, Space.World);
			transform.Rotate(vectorRotation, fallingRotate * Time.deltaTime);
			yield return new WaitForEndOfFrame();
		}

		gameObject.SetActive(false);
		yield return null;
	}


	private Ray ray1;
	private Ray ray2;
	private Ray ray3;
	private Ray ray4;

	private Ray ray5;
	private Ray ray6;
	private Ray ray7;
	private Ray ray8;

	private List<Block> neighbors;

	/// <summary>
	/// Unity raycasts do not report a collider their origin lies inside, and every ray here starts
	/// inside this block's box, so the block never detects itself.
	/// </summary>
	public void UpdateCanSelectedStatus (bool highLightMode)
	{
		// The side rays start 3 units above and below the centre and run left and right for
		// boxColliderSize.x, hitting only layers in layerBlock.
		ray1 = new Ray(cachedTransform.position + Vector3.up * 3, Vector3.left);
		ray2 = new Ray(cachedTransform.position + Vector3.down * 3, Vector3.left);

		ray3 = new Ray(cachedTransform.position + Vector3.up * 3, Vector3.right);
		ray4 = new Ray(cachedTransform.position + Vector3.down * 3, Vector3.right);

		// mặt tiền trên dưới
		ray5 = new Ray(
			cachedTransform.position + Vector3.left * (boxColliderSize.x / 2 - 0.5f) +
			Vector3.up * (boxColliderSize.z / 2 - 0.5f), Vector3.back);
		ray6 = new Ray(
			cachedTransform.position + Vector3.right * (boxColliderSize.x / 2 - 0.5f)
			                         + Vector3.up * (boxColliderSize.z / 2 - 0.5f), Vector3.back);
		ray7 = new Ray(
			cachedTransform.position + Vector3.left * (boxColliderSize.x / 2 - 0.5f)
			                         + Vector3.down * (boxColliderSize.z / 2 - 0.5f), Vector3.back);
		ray8 = new Ray(
			cachedTransform.position + Vector3.right * (boxColliderSize.x / 2 - 0.5f) +
			Vector3.down * (boxColliderSize.z / 2 - 0.5f), Vector3.back);


		RaycastHit hit1;
		RaycastHit hit2;
		RaycastHit hit3;
		RaycastHit hit4;

		RaycastHit hit5;
		RaycastHit hit6;
		RaycastHit hit7;
		RaycastHit hit8;

		var hitCheckRay1 = Physics.Raycast(ray1, out hit1, boxColliderSize.x,
			GameplayManager.Instance.layerBlock);
		var hitCheckRay2 = Physics.Raycast(ray2, out hit2, boxColliderSize.x,
			GameplayManager.Instance.layerBlock);

		var hitCheckRay3 = Physics.Raycast(ray3, out hit3, boxColliderSize.x,
			GameplayManager.Instance.layerBlock);
		var hitCheckRay4 = Physics.Raycast(ray4, out hit4, boxColliderSize.x,
			GameplayManager.Instance.layerBlock);

		var hitCheckRay5 = Physics.Raycast(ray5, out hit5, boxColliderSize.x,
			GameplayManager.Instance.layerBlock);
		var hitCheckRay6 = Physics.Raycast(ray6, out hit6, boxColliderSize.x,
			GameplayManager.Instance.layerBlock);
		var hitCheckRay7 = Physics.Raycast(ray7, out hit7, boxColliderSize.x,
			GameplayManager.Instance.layerBlock);
		var hitCheckRay8 = Physics.Raycast(ray8, out hit8, boxColliderSize.x,
			GameplayManager.Instance.layerBlock);


		var leftCheck = !hitCheckRay1 && !hitCheckRay2;
		var rightCheck = !hitCheckRay3 && !hitCheckRay4;
		var frontCheck = !hitCheckRay5 && !hitCheckRay6 && !hitCheckRay7 && !hitCheckRay8;
		// The block is free when all four front rays miss and at least one side has both rays
		// clear; e.g. a hit on the left only, with nothing in front, still gives true.
		CanSelected = frontCheck && (leftCheck || rightCheck);

		//Neighbors
		neighbors = new List<Block>();

		// Only side hits count as neighbours; Contains keeps a block hit by both rays on one side
		// from being added twice.
		if (hitCheckRay1)
		{
			if (!neighbors.Contains(hit1.collider.GetComponent<Block>()))
				neighbors.Add(hit1.collider.GetComponent<Block>());
		}

		if (hitCheckRay2)
		{
			if (!neighbors.Contains(hit2.collider.GetComponent<Block>()))
				neighbors.Add(hit2.collider.GetComponent<Block>());
		}

		if (hitCheckRay3)
		{
			if (!neighbors.Contains(hit3.collider.GetComponent<Block>()))
				neighbors.Add(hit3.collider.GetComponent<Block>());
		}

		if (hitCheckRay4)
		{
			if (!neighbors.Contains(hit4.collider.GetComponent<Block>()))
				neighbors.Add(hit4.collider.GetComponent<Block>());
		}

		UpdateMaterialBlock(highLightMode);
	}

	/// <summary>
	/// The list is created in UpdateCanSelectedStatus, so that method must run first; the shake has
	/// no z strength, so blocks move only within the board plane.
	/// </summary>
	public void ShakeNeighbors ()
	{
		foreach (var neighbor in neighbors)
			neighbor.transform.DOShakePosition(0.5f, new Vector3(1, 1, 0), 12, 20, false);
	}
}
