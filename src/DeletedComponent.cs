/*
 * Empty component that DeleteComponent destroys at Start.
 */
using UnityEngine;

[AddComponentMenu("Storage/Tests/Deleted Component")]
public class DeletedComponent : MonoBehaviour
{
}
