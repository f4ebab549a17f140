/*
 * Shows a friend's marker that starts at that friend's distance and slides toward the player as
 * the level's traveled distance grows, then hides once it comes within stopDistance. Start caches
 * the transform and hides the object; Activate, called afterwards with a FriendDistanceData,
 * enables it, builds the profile sprite and places it. While m_Active is set, Update recomputes
 * the marker's depth every frame. The profile sprite is a separate object owned here: it is
 * replaced on each Activate and destroyed in OnDestroy.
 */
using UnityEngine;

public class FriendShip : MonoBehaviour
{
	#region Variables
		//====================================
		// Inspector
		//====================================

		[ SerializeField ]
		private GameObject iconEmpty = null;
		[ SerializeField ]
		private GameObject iconItem = null;
		//
		[ SerializeField ]
		private Vector2 startPos = new Vector2( 0.0f, 0.0f );
		[ SerializeField ]
		private float stopDistance = 0.0f;

		//====================================
		// Internal
		//====================================

		private FriendDistanceData m_Data;
		/// <summary>
		/// Sprite built from the friend's profile texture by SetProfileIcon; it is destroyed before
		/// a new one is made and again in OnDestroy.
		/// </summary>
		private GameObject m_ProfileObject = null;
		private Transform m_MyTransform = null;
		private Vector3 m_TempVector;
		//
		private bool m_Active = false;
	#endregion
	#region Core
		//
		//
		//
		//--------------------------------------------------
		private void Start()
		//--------------------------------------------------
		{
			// Activate writes through m_MyTransform, so Start must have run before the first
			// Activate.
			m_MyTransform = gameObject.transform;
			m_TempVector = new Vector3();
			m_Data = new FriendDistanceData();
			//
			Hide();
		}
		//
		//
		//
		//--------------------------------------------------
		private void OnDestroy()
		//--------------------------------------------------
		{
			if ( m_ProfileObject != null )
			{
				Destroy( m_ProfileObject );
			}
		}
		//
		//
		//
		//--------------------------------------------------
		private void Update()
		//--------------------------------------------------
		{
			if ( m_Active )
			{
				// Distance
				int traveledDistance = Game.Level.TraveledDistance;
				// Remaining distance to the friend. For example, a friend at 500 with 320 traveled
				// gives z = 180, and the value shrinks as the player advances.
				int distance = m_Data.distance - traveledDistance;
				// Transform
				m_TempVector = m_MyTransform.position;
				m_TempVector.z = distance;
				m_MyTransform.position = m_TempVector;
				//
				if ( m_TempVector.z <= stopDistance )
				{
					// Once the marker reaches stopDistance it deactivates itself and stops
					// updating until the next Activate.
					Hide();
				}
			}
		}
	#endregion
	#region Interface
		//
		//
		//
		//--------------------------------------------------
		public void Activate( FriendDistanceData data )
		//--------------------------------------------------
		{
			gameObject.SetActive( true );
			//
			m_Data = data;
			//
			SetProfileIcon( m_Data.profileImage );
			//
			m_TempVector.x = startPos.x;
			m_TempVector.y = startPos.y;
			// The marker begins at the friend's full distance, and Update then subtracts the
			// traveled distance from it.
			m_TempVector.z = m_Data.distance;
			//
			m_MyTransform.position = m_TempVector;
			//
			m_Active = true;
		}
	#endregion
	#region Help
		//
		//
		//
		//--------------------------------------------------
		private void Hide()
		//--------------------------------------------------
		{
			m_Active = false;
			//
			gameObject.SetActive( false );
		}
		//
		//
		//
		//--------------------------------------------------
		private void SetProfileIcon( Texture2D texture )
		//--------------------------------------------------
		{
			// Any sprite from an earlier Activate is removed first, so only one profile sprite
			// exists at a time.
			if ( m_ProfileObject != null )
			{
				Destroy( m_ProfileObject );
			}
			//
			if ( texture == null )
			{
				// Without a texture the placeholder icon is shown and no sprite is built.
				iconEmpty.SetActive( true );
				//
				return;
			}
			else
			{
				iconEmpty.SetActive( false );
			}
			//
			var collectionSize = tk2dSpriteCollectionSize.Explicit( 100.0f, 1024.0f );
			var textureSize = new Rect( 0.0f, 0.0f, texture.width, texture.height );
			// The pivot sits at the texture's center, so the sprite is centered where it is
			// placed.
			var pivotPoint = new Vector2( ( texture.width / 2.0f ), ( texture.height / 2.0f ) );
			//
			m_ProfileObject = tk2dSprite.CreateFromTexture( texture, collectionSize, textureSize, pivotPoint );
			// Parented under iconItem at its origin, nudged 0.1 along negative local z and scaled
			// down by 0.076 from its created size.
			m_ProfileObject.transform.parent = iconItem.transform;
			m_ProfileObject.transform.localPosition = Vector3.zero;
			m_ProfileObject.transform.localPosition += Vector3.back * 0.1f;
			m_ProfileObject.transform.localScale *= 0.076f;
			m_ProfileObject.name = "friend_ship_icon";
			m_ProfileObject.layer = LayerUtils.LAYER_ID_DEFAULT;
		}
	#endregion
}
