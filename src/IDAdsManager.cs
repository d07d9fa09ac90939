/*
 * Makes IDAdsManager a TSingleton component; it adds no members of its own.
 */
using UnityEngine;

public class IDAdsManager : TSingleton<IDAdsManager>
{
}
