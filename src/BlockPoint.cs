/*
 * Empty marker whose transform gives a block's home position and rotation.
 */
using UnityEngine;

public class BlockPoint : MonoBehaviour
{

}
