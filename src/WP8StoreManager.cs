/*
 * Declares a singleton type based on TSingleton with no members of its own.
 */
using UnityEngine;

public class WP8StoreManager : TSingleton<WP8StoreManager>
{
}
