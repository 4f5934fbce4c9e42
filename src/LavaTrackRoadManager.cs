/*
 * Builds the lava theme's three-lane track under a caller-supplied parent transform, one tile per
 * call, and remembers between calls which lanes are open where the last tile ends. AddTrackTile
 * reads that open-lane set and writes back the lanes its branches reach. LoadLavaTrackTile then
 * merges all open lanes and resets the set to the centre lane, and AddStartTile resets it the same
 * way. Break-track tiles keep a separate intact lane, which moves on each call and gets coin
 * trails that follow the move. Every piece is loaded from Resources by path and placed at fixed
 * lane offsets.
 */
using UnityEngine;

public class LavaTrackRoadManager : MonoBehaviour
{
	/// <summary>
	/// Assigned only by GetSharedInstance.
	/// </summary>
	private static LavaTrackRoadManager _sharedInstance = null;
	/// <summary>
	/// Which of lanes 0, 1 and 2 are open where the last start or branching tile ends; AddTrackTile
	/// grows its branches from these lanes.
	/// </summary>
	private bool[] _isTrack = new bool[3] {false, false, false};
	/// <summary>
	/// Length of each object layout Tile0 to Tile11, indexed by the same number that picks the
	/// prefab in LoadLavaTrackTile.
	/// </summary>
	private float[] _tileLength = new float[12] {180, 185, 160, 150,
		160, 165, 200, 210,
		150, 160, 165, 190};
	/// <summary>
	/// The lane left intact by the next break-track tile; only ever 0, 1 or 2.
	/// </summary>
	private int _normalTrackIndex = 0;

	private void Awake()
	{
		// The int overload of Random.Range excludes the upper bound, so the first break tile can
		// start on any of the three lanes.
		this._normalTrackIndex = UnityEngine.Random.Range(0, 3);
	}

	/// <summary>
	/// The first call creates a new GameObject holding this component; later calls return that same
	/// component.
	/// </summary>
	public static LavaTrackRoadManager GetSharedInstance()
	{
		if(_sharedInstance == null)
		{
			GameObject go = new GameObject("LavaTrackRoadManager");
			_sharedInstance = go.AddComponent<LavaTrackRoadManager>();
		}//if
		
		return _sharedInstance;
	}
	
	/// <summary>
	/// Lays straight track on all three lanes at x -3.2, 0 and 3.2, but then records only the
	/// centre lane as open for the next branching tile.
	/// </summary>
	public void AddStartTile(Transform parentTransform, bool isStartFallingRock)
	{
		GameObject go = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Prefab/Background/Road/LavaTheme/StraightTrack"));
		go.transform.parent = parentTransform;
		go.transform.localPosition = new Vector3(0, 0, 0);

		go = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Prefab/Background/Road/LavaTheme/StraightTrack"));
		go.transform.parent = parentTransform;
		go.transform.localPosition = new Vector3(0 - 3.2f, 0, 0);

		go = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Prefab/Background/Road/LavaTheme/StraightTrack"));
		go.transform.parent = parentTransform;
		go.transform.localPosition = new Vector3(0 + 3.2f, 0, 0);

		if(isStartFallingRock)
		{
			GameObject startFallingRock = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Prefab/Background/Road/LavaTheme/LavaTunnelStartFallingRock"));
			// The falling rock is parented to the manager itself, not to parentTransform, sits at
			// the manager's origin and is destroyed after ten seconds.
			startFallingRock.transform.transform.parent = this.transform;
			startFallingRock.transform.localPosition = Vector3.zero;

			Destroy(startFallingRock, 10);
		}//if

		this._isTrack[0] = false;
		this._isTrack[1] = true;
		this._isTrack[2] = false;
	}//AddStartTile

	/// <summary>
	/// Lays one tile where one lane stays intact and the others get break pieces, then moves the
	/// intact lane for the next call. Direction nodes go 5 units before the tile on the two lanes
	/// other than the intact one, and all of them carry the intact lane's direction type. Without a
	/// jumping board, an intact outer lane has a 30% chance of producing a collapsed tile instead,
	/// which moves the intact lane to the centre and returns early.
	/// </summary>
	public void AddBreakTrackTile(Transform parentTransform, bool withJumpingBoard, bool isCoinSack)
	{
		// Set once a lane other than the intact one has received a short break piece; every lane
		// after that gets a long piece.
		bool isExistAnotherNormalTrack = false;
		// Kept so the coin trail can start on the lane that was intact before this call moved it.
		int prevNormalTrackLineIndex = this._normalTrackIndex;

		if(this._normalTrackIndex == 0)
		{
			// Node x offsets here are 0 and ±3, while the track pieces themselves use ±3.2.
			this.AddDirectionNode(parentTransform, new Vector3(0, 0, -5), DirectionNodeController.DirectionType.Left);
			this.AddDirectionNode(parentTransform, new Vector3(0+3, 0, -5), DirectionNodeController.DirectionType.Left);
		}//if
		else if(this._normalTrackIndex == 1)
		{
			this.AddDirectionNode(parentTransform, new Vector3(0-3, 0, -5), DirectionNodeController.DirectionType.Center);
			this.AddDirectionNode(parentTransform, new Vector3(0+3, 0, -5), DirectionNodeController.DirectionType.Center);
		}//if
		else
		{
			this.AddDirectionNode(parentTransform, new Vector3(0-3, 0, -5), DirectionNodeController.DirectionType.Right);
			this.AddDirectionNode(parentTransform, new Vector3(0, 0, -5), DirectionNodeController.DirectionType.Right);
		}//else

		if(withJumpingBoard == false)
		{
			if(this._normalTrackIndex == 0)
			{
				//지형이 꺼지는 곳 생성...
				if(UnityEngine.Random.value > 0.7)
				{
					// Intact lane 0 passes false, which places the right collapsed prefab plus
					// straight track on lane 0; intact lane 2 below passes true, which places the
					// left prefab plus straight track on lane 2.
					this.AddCollapsedTrackTile(parentTransform, false);	
					this._normalTrackIndex = 1;
					this.AddTrackCoin(parentTransform, prevNormalTrackLineIndex, this._normalTrackIndex);
					return;
				}//if
			}//if
			else if(this._normalTrackIndex == 2)
			{
				//지형이 꺼지는 곳 생성...
				if(UnityEngine.Random.value > 0.7f)
				{
					this.AddCollapsedTrackTile(parentTransform, true);
					this._normalTrackIndex = 1;
					this.AddTrackCoin(parentTransform, prevNormalTrackLineIndex, this._normalTrackIndex);
					return;
				}//if
			}//if
		}//if

			
		for(int i = 0; i < 3; i++)
		{
			if(this._normalTrackIndex == i)
			{	
				this.AddNormalTrack(parentTransform, i);

				//점핑보드를 생성할 때.
				if(withJumpingBoard)
				{
					//점핑보드.
					ObjectManager.GetSharedInstance().LoadJumpingBoard(parentTransform, i);

					//코인호
					ObjectManager.GetSharedInstance().LoadCoinArch(parentTransform, i, 
					                                               isCoinSack == true? ObjectManager.ObjectType.CoinSack: ObjectManager.ObjectType.MysteryBox);

					//break track
					this.AddBreakTrack(parentTransform, 0, true, 20);
					this.AddBreakTrack(parentTransform, 1, false, 20);
					this.AddBreakTrack(parentTransform, 2, true, 20);

					this.AddBreakTrack(parentTransform, 0, false, 40);
					this.AddBreakTrack(parentTransform, 1, true, 40);
					this.AddBreakTrack(parentTransform, 2, false, 40);

				}//if
			}//if
			else
			{
				//break 위치정보를 생성
				if(!isExistAnotherNormalTrack)
				{
					// Lanes 0 and 1 take a coin flip; lane 2 reaches its branch only when no
					// earlier lane got a short piece, so it takes one. When the intact lane is 2,
					// both remaining lanes go through the coin flip, so both can end up long.
					if(i < 2)
					{
						if(UnityEngine.Random.value > 0.5f)
						{
							this.AddBreakTrack(parentTransform, i, true);
							isExistAnotherNormalTrack = true;
						}//if
						else
						{
							this.AddBreakTrack(parentTransform, i, false);
						}//if
					}//if
					else
					{
						this.AddBreakTrack(parentTransform, i, true);
					}//if
				}//if
				else
				{
					this.AddBreakTrack(parentTransform, i, false);
				}//else
			}//else
		}//for

		// From the centre, the next intact lane comes from Util.RandomCount; from either edge it
		// always returns to the centre.
		if(this._normalTrackIndex == 1)
		{
			this._normalTrackIndex = Util.RandomCount(this._normalTrackIndex, 0, 3);
		}//if
		else
		{
			this._normalTrackIndex = 1;
		}//else
	
		// The jumping-board variant lays a coin arch inside the loop and skips the trail here.
		if(withJumpingBoard == false)
		{
			this.AddTrackCoin(parentTransform, prevNormalTrackLineIndex, this._normalTrackIndex);
		}//if
	}//AddBreakTrackTile

	/// <summary>
	/// Instantiates the DirectionController prefab at a local position under the parent and writes
	/// the direction type straight into its field.
	/// </summary>
	public void AddDirectionNode(Transform parentTransform, Vector3 localPos, DirectionNodeController.DirectionType dirType)
	{
		GameObject directionNode = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Prefab/Background/MainMenuTile/DirectionController"));
		directionNode.transform.parent = parentTransform;
		directionNode.transform.localPosition = localPos;
		directionNode.GetComponent<DirectionNodeController>()._directionType = dirType;
	}
	
	/// <summary>
	/// Ends a break-track run with the centre lane intact: a long break on lane 0, a short break on
	/// lane 2, and a jumping board and coin-sack arch on lane 1. A SkyBoost box is placed ahead in
	/// world space at z plus 21 plus twice the top speed times 0.6; e.g. a top speed of 30 gives 21
	/// + 36 = 57. Neither _normalTrackIndex nor _isTrack changes.
	/// </summary>
	public void AddLastBreakTrack(Transform parentTransform)
	{
		this.AddBreakTrack(parentTransform, 0, false);
		this.AddNormalTrack(parentTransform, 1);
		this.AddBreakTrack(parentTransform, 2, true);
		
		//점핑보드.
		ObjectManager.GetSharedInstance().LoadJumpingBoard(parentTransform, 1);
		
		//범생이 아이템.
		ObjectManager.GetSharedInstance().LoadSingleMysteryBox(parentTransform, 
		                                                       parentTransform.position + 
		                                                       new Vector3(0, 2, 21f + CharacterInfoManager.GetSharedInstance()._maxVelocity * 2 * 0.6f), //0.6f = this._jumpingPower
		                                                       PlayerController.ItemType.SkyBoost);
		
		//코인호
		ObjectManager.GetSharedInstance().LoadCoinArch(parentTransform, 1, ObjectManager.ObjectType.CoinSack);
	}//AddLastBreakTrack

	/// <summary>
	/// The collapsed prefab sits at the tile origin, with straight track on lane 2 for the left
	/// prefab and on lane 0 for the right prefab.
	/// </summary>
	public void AddCollapsedTrackTile(Transform parentTransform, bool isLeft)
	{
		GameObject go = null;
		if(isLeft)
		{
			go = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Prefab/Background/Road/LavaTheme/LeftCollapsedTrack"));
			this.AddNormalTrack(parentTransform, 2);
		}//if
		else
		{
			go = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Prefab/Background/Road/LavaTheme/RightCollapsedTrack"));
			this.AddNormalTrack(parentTransform, 0);
		}//else

		go.transform.parent = parentTransform;
		go.transform.localPosition = Vector3.zero;
	}//AddCollapsedTrackTile

	private void AddBreakTrack(Transform parentTransform, int line, bool isShort)
	{
		// isShort picks BreakTrack0, otherwise BreakTrack1. x is -3.2 + line × 3.2, giving -3.2, 0
		// and 3.2 for lanes 0 to 2, at local z 0.
		GameObject breakTrackTile = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Prefab/Background/Road/LavaTheme/BreakTrack" + (isShort == true? 0: 1)));
		breakTrackTile.transform.parent = parentTransform;
		breakTrackTile.transform.localPosition = new Vector3(0f - 3.2f + line * 3.2f, 0, 0);
	}//AddBreakTrack

	/// <summary>
	/// Same placement as the overload above but at a given local z; used for the rows ahead of a
	/// jumping board.
	/// </summary>
	private void AddBreakTrack(Transform parentTransform, int line, bool isShort, float localPosZ)
	{
		GameObject breakTrackTile = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Prefab/Background/Road/LavaTheme/BreakTrack" + (isShort == true? 0: 1)));
		breakTrackTile.transform.parent = parentTransform;
		breakTrackTile.transform.localPosition = new Vector3(0f - 3.2f + line * 3.2f, 0, localPosZ);
	}//AddBreakTrack

	/// <summary>
	/// Uses the same lane offsets as the break pieces, at local z 0.
	/// </summary>
	private void AddNormalTrack(Transform parentTransform, int line)
	{
		GameObject breakTrackTile = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Prefab/Background/Road/LavaTheme/StraightTrack"));
		breakTrackTile.transform.parent = parentTransform;
		breakTrackTile.transform.localPosition = new Vector3(0f - 3.2f + line * 3.2f, 0, 0);
	}//AddNormalTrack

	/// <summary>
	/// A lower new lane gives the left trail, and anything else, including no change, gives the
	/// right trail. The trail starts on the old lane; e.g. moving from lane 2 to lane 1 places
	/// LavaTrackCoinLeft at x 3.2.
	/// </summary>
	private void AddTrackCoin(Transform parentTransform, int oldLineIndex, int currentLineIndex)
	{
		// No trail is laid while the main-menu flag is set.
		if(CharacterInfoManager.GetSharedInstance()._isMainMenu == true)
			return;

		string objectPath = string.Empty;

		if(oldLineIndex > currentLineIndex)
		{
			//라인을 왼쪽으로 이동했을 때.
			objectPath = "Prefab/Background/ObjectTile/Lava/LavaTrackCoinLeft";
		}//if
		else
		{
			//라인을 오른쪽으로 이동했을 때.
			objectPath = "Prefab/Background/ObjectTile/Lava/LavaTrackCoinRight";
		}//else 

		GameObject coinGo = (GameObject)MonoBehaviour.Instantiate(Resources.Load(objectPath));
		coinGo.transform.parent = parentTransform;
		coinGo.transform.localPosition = new Vector3(0f - 3.2f + oldLineIndex * 3.2f, 0, 0);
	}//AddTrackCoin

	/// <summary>
	/// Branches each open lane into a new set of open lanes. The new set is built in a local array,
	/// so both passes still read the previous tile's lanes. When exactly one lane was open, a
	/// second pass runs half the time and adds another branch from that lane, steered by what the
	/// first pass opened. The new set replaces _isTrack only after both passes.
	/// </summary>
	public void AddTrackTile(Transform parentTransform)
	{
		bool[] isTrack = new bool[3] {false, false, false};
		this.CreateRandTrackFromLastNode(parentTransform, ref isTrack, false);

		// Counted from _isTrack, which still holds the previous tile's lanes at this point.
		int nodeCount = 0;
		for(int i = 0; i < 3; i++)
		{
			if(this._isTrack[i] == true)
				nodeCount++;
		}//for

		if(nodeCount == 1 && UnityEngine.Random.value > 0.5f)
		{
			this.CreateRandTrackFromLastNode(parentTransform, ref isTrack, true);
		}//if

		this._isTrack[0] = isTrack[0];
		this._isTrack[1] = isTrack[1];
		this._isTrack[2] = isTrack[2];
	}//AddTrackTile

	/// <summary>
	/// For each open source lane, instantiates one branch piece with a matching coin trail as its
	/// child and marks in isTrack the lane it leads to. Lane 0 leads straight or right to lane 1;
	/// lane 1 leads left, straight or right; lane 2 leads left to lane 1 or straight. Pieces sit at
	/// world x -3, 0 or 3 and at the parent's world z.
	/// </summary>
	private void CreateRandTrackFromLastNode(Transform parentTransform, ref bool[] isTrack, bool isCrossroadsStart)
	{
		for(int i = 0; i < 3; i++)
		{
			if(this._isTrack[i] == true)
			{
				GameObject go = null;
				int index = 0;

				if(i == 0)
				{
					// On the second pass, lane 0 takes whichever of its two targets is not yet
					// open; if neither is open, it draws at random.
					if(isCrossroadsStart == true)
					{
						if(isTrack[0])
							index = 1;
						else if(isTrack[1])
							index = 0;
						else index = UnityEngine.Random.Range(0, 2);
					}//if
					else
					{
						index = UnityEngine.Random.Range(0, 2);
					}//else

					if(index == 0)
					{
						go = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Prefab/Background/Road/LavaTheme/ANB_LavaTrackStraight"));

						//track coin
						GameObject coinGo = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Prefab/Background/ObjectTile/Lava/LavaTrackCoinStraight"));
						coinGo.transform.parent = go.transform;
						coinGo.transform.localPosition = Vector3.zero;

						isTrack[0] = true;
					}//if
					else
					{
						go = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Prefab/Background/Road/LavaTheme/ANB_LavaTrackRight0"));
						
						//track coin
						GameObject coinGo = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Prefab/Background/ObjectTile/Lava/LavaTrackCoinRight"));
						coinGo.transform.parent = go.transform;
						coinGo.transform.localPosition = Vector3.zero;

						isTrack[1] = true; 
					}//else

				}//if
				else if(i == 1)
				{
					if(isCrossroadsStart == true)
					{
						// Only the first open lane, checked in order 0, 1, 2, is passed to
						// Util.RandomCount.
						if(isTrack[0])
							index = Util.RandomCount(0, 0, 3);
						else if(isTrack[1])
							index = Util.RandomCount(1, 0, 3);
						else if(isTrack[2])
							index = Util.RandomCount(2, 0, 3);
						else
							index = UnityEngine.Random.Range(0, 3);
					}//if
					else
					{
						index = UnityEngine.Random.Range(0, 3);
					}//else

					if(index == 0)
					{
						go = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Prefab/Background/Road/LavaTheme/ANB_LavaTrackLeft0"));
						
						//track coin
						GameObject coinGo = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Prefab/Background/ObjectTile/Lava/LavaTrackCoinLeft"));
						coinGo.transform.parent = go.transform;
						coinGo.transform.localPosition = Vector3.zero;

						isTrack[0] = true; 
					}//if
					else if(index == 1)
					{
						go = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Prefab/Background/Road/LavaTheme/ANB_LavaTrackStraight"));
						
						//track coin
						GameObject coinGo = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Prefab/Background/ObjectTile/Lava/LavaTrackCoinStraight"));
						coinGo.transform.parent = go.transform;
						coinGo.transform.localPosition = Vector3.zero;

						isTrack[1] = true; 
					}//else
					else
					{
						go = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Prefab/Background/Road/LavaTheme/ANB_LavaTrackRight0"));
						
						//track coin
						GameObject coinGo = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Prefab/Background/ObjectTile/Lava/LavaTrackCoinRight"));
						coinGo.transform.parent = go.transform;
						coinGo.transform.localPosition = Vector3.zero;

						isTrack[2] = true; 
					}//else
				}//else
				else
				{
					// Lane 2 mirrors lane 0. Random.Range(1, 3) yields 1 or 2, matching the left
					// and straight choices below.
					if(isCrossroadsStart == true)
					{
						if(isTrack[1])
							index = 2;
						else if(isTrack[2])
							index = 1;
						else index = UnityEngine.Random.Range(1, 3);;
					}//if
					else
					{
						index = UnityEngine.Random.Range(1, 3);
					}//else
					
					if(index == 1)
					{
						go = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Prefab/Background/Road/LavaTheme/ANB_LavaTrackLeft0"));
						
						//track coin
						GameObject coinGo = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Prefab/Background/ObjectTile/Lava/LavaTrackCoinLeft"));
						coinGo.transform.parent = go.transform;
						coinGo.transform.localPosition = Vector3.zero;

						isTrack[1] = true; 
					}//if
					else
					{
						go = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Prefab/Background/Road/LavaTheme/ANB_LavaTrackStraight"));
						
						//track coin
						GameObject coinGo = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Prefab/Background/ObjectTile/Lava/LavaTrackCoinStraight"));
						coinGo.transform.parent = go.transform;
						coinGo.transform.localPosition = Vector3.zero;

						isTrack[2] = true; 
					}//else
				}//else

				go.transform.parent = parentTransform;
				// Set in world space, so the parent's own x does not shift the lanes.
				go.transform.position = new Vector3(-3 + i * 3, 0, parentTransform.position.z);
			}//if
		}//for
	}//CreateRandTrackFromLastNode

	/// <summary>
	/// Closes a branching section. Each open lane gets the prefab that CreateRandTrackFromLastNode
	/// uses to move it toward lane 1, or the straight piece on lane 1. An object layout is then
	/// placed 20 units ahead, and the open-lane set resets to the centre. Returns the layout length
	/// plus that 20-unit offset; e.g. Tile6 returns 200 + 20 = 220.
	/// </summary>
	public float LoadLavaTrackTile(Transform parentTransform, bool isEndTile = false)
	{
		float len = 0;

		//길만들기
		for(int i = 0; i < 3; i++)
		{
			if(this._isTrack[i] == true)
			{
				GameObject go = null;

				if(i == 0)
				{
					go = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Prefab/Background/Road/LavaTheme/ANB_LavaTrackRight0"));
				}//if
				else if(i == 1)
				{
					go = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Prefab/Background/Road/LavaTheme/ANB_LavaTrackStraight"));
				}//if
				else
				{
					go = (GameObject)MonoBehaviour.Instantiate(Resources.Load("Prefab/Background/Road/LavaTheme/ANB_LavaTrackLeft0"));
				}//else
				go.transform.parent = parentTransform;
				go.transform.position = new Vector3(-3 + i * 3, 0, parentTransform.position.z);
			}//if
		}//for

		//객체배치
		int tileIndex = UnityEngine.Random.Range(0, this._tileLength.Length);
		string path = "Prefab/Background/ObjectTile/Lava/Tile" + tileIndex;

		// The end tile swaps in its own layout path, but the returned length is still looked up
		// with the drawn tileIndex.
		if(isEndTile == true)
		{
			path = "Prefab/Background/ObjectTile/Lava/LavaTrackEndTile";

			// The RandomItem box sits at x -3 and at z plus 210 plus 1.2 times the top speed, in
			// world space relative to the parent.
			ObjectManager.GetSharedInstance().LoadSingleMysteryBox(parentTransform, 
			                                                       parentTransform.position + 
			                                                       new Vector3(-3, 2, 210f + CharacterInfoManager.GetSharedInstance()._maxVelocity * 2 * 0.6f),
			                                                       PlayerController.ItemType.RandomItem);
		}//if

		GameObject tileGo = (GameObject)MonoBehaviour.Instantiate(Resources.Load(path));
		tileGo.transform.parent = parentTransform;
		tileGo.transform.position = parentTransform.position + new Vector3(0, 0, 20);
		tileGo.transform.rotation = Quaternion.identity;
		len = this._tileLength[tileIndex];

		// Reset so the next AddTrackTile branches only from the centre lane.
		this._isTrack[0] = false;
		this._isTrack[1] = true;
		this._isTrack[2] = false;

		// Only direct children of the layout are inspected, and children without an
		// ObjectController are skipped.
		for(int i = 0; i < tileGo.transform.childCount; i++)
		{
			//객체
			GameObject go = tileGo.transform.GetChild(i).gameObject;
			ObjectController oc = go.GetComponent<ObjectController>();

			if(oc != null)
			{
				switch(oc.GetObjectType())
				{
				case ObjectManager.ObjectType.Coin:
					// Coins turn around Y by four degrees per unit of local z; e.g. a coin at z 10
					// faces 40 degrees.
					go.transform.rotation = Quaternion.Euler(0, go.transform.localPosition.z * 4, 0);
					break;

				case ObjectManager.ObjectType.KingCoin:
					go.transform.rotation = Quaternion.Euler(0, go.transform.localPosition.z * 4, 0);
					break;

				case ObjectManager.ObjectType.JumpingBoard:
					ObjectManager.GetSharedInstance().LoadCoinArchInJumpingBoard(oc.transform,
					                                                             oc.transform.position, 
					                                                             ObjectManager.ObjectType.NoneInteractionObject);
					break;
				
				case ObjectManager.ObjectType.RandomSpot:
					// Each RandomSpot gets a coin sack, a random-item box or a boost charger with
					// equal chance, parented to the spot.
					int randObject = UnityEngine.Random.Range(0, 3); 

					if(randObject == 0)
					{
						ObjectManager.GetSharedInstance().LoadSingleCoinSack(go.transform, go.transform.position + new Vector3(0, 0.5f, 0));
					}//if
					else if(randObject == 1)
					{
						ObjectManager.GetSharedInstance().LoadSingleMysteryBox(go.transform, 
						                                                 go.transform.position + new Vector3(0, 1.5f, 0),
						                                                 PlayerController.ItemType.RandomItem);
					}//if
					else if(randObject == 2)
					{
						ObjectManager.GetSharedInstance().LoadSingleBoostCharger(go.transform, go.transform.position + new Vector3(0, 0.5f, 0));
					}//if
					break;
				}//switch
			}//if
		}//for

		return len + 20;
	}
}//class
