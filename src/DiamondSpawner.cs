/*
 * Places pooled diamond pickups near road points by chance and parents each one to its road part.
 * On collection it adds a special point, reports a gem mission event and returns the diamond to
 * the pool.
 */
using UnityEngine;

public class DiamondSpawner : Singleton<DiamondSpawner>
{
	#region - Field -

	[SerializeField] private GameObject diamondPrefab;
	[SerializeField] private Transform transDiamondPoolContainer;
	[SerializeField] private float randomRadius;

	private SimplePool<DiamondItem> _itemPool;
	#endregion

	#region - Unity -

	protected override void AwakeEx()
	{
		// Ten instances are made up front, so early spawns come from the pool.
		_itemPool = new SimplePool<DiamondItem>(diamondPrefab, transDiamondPoolContainer);
		_itemPool.PrepareObject(10);
	}
	#endregion

	#region - Check -

	public bool RequestSpawnDiamonAt(Vector3 position, RoadPart road)
	{
		// Spawns only when the random value is at most DIAMOND_SPAWN_RATIO; otherwise it returns
		// false and takes nothing from the pool.
		if (UnityEngine.Random.value > Constant.DIAMOND_SPAWN_RATIO) return false;
		
		var diamond = _itemPool.PopFromPool();
		diamond.transform.position = GetRandomPosition(position);
		diamond.transform.eulerAngles = Vector3.zero;
		diamond.transform.SetParent(road.transform);
		diamond.Init((i) => { }, (i) =>
		{
			ScoreHandler.instance.specialPoints += 1;
			MissionsManager.Instance.EventReport(MissionsType.CollectGem, 1);
			_itemPool.PushToPool(i);
		});

		return true;
	}

	private Vector3 GetRandomPosition(Vector3 position)
	{
		// Builds an offset of random length up to randomRadius along x, turns it by a random angle
		// and adds it to position with no z offset.
		var r = UnityEngine.Random.Range(0, randomRadius);
		Vector2 pos = new Vector2(r, 0);
		pos = pos.Rotate(UnityEngine.Random.Range(0, 360f));
		return new Vector3(pos.x, pos.y, 0) + position;
	}

	#endregion
}
