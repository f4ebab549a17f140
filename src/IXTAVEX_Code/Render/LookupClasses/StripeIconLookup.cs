/*
 * Pairs an EStripeIcon value with an icon GameObject set in the inspector, exposing both
 * read-only.
 */
using UnityEngine;

public class StripeIconLookup : MonoBehaviour
{
	[SerializeField]
	private EStripeIcon iconType;
	public EStripeIcon IconType { get { return iconType; } }

	[SerializeField]
	private GameObject iconObject;
	public GameObject IconObject { get { return iconObject; } }
}
