using System;
using System.Collections.Generic;
using System.Reflection;

namespace com.lordazo.DRAROLOR.Utils.Reflection
{
	/// <summary>
	/// Caches member lookups by type, member kind and exact (case-sensitive) name, so each
	/// reflection lookup is made once. A missing member is cached as null.
	/// </summary>
	public static class ReflectionCache
	{
		private static Dictionary<Type, Dictionary<string, MemberInfo>> cache = new Dictionary<Type, Dictionary<string, MemberInfo>>();

		/// <summary>
		/// The first public member of objectType named memberName that is a T (for example a
		/// FieldInfo); null when there is none.
		/// </summary>
		public static T GetMemberInfo<T>(Type objectType, string memberName) where T : MemberInfo
		{
			Dictionary<string, MemberInfo> members;
			if (!cache.TryGetValue(objectType, out members))
			{
				members = new Dictionary<string, MemberInfo>();
				cache.Add(objectType, members);
			}

			string key = typeof(T).Name + ":" + memberName;
			MemberInfo member;
			if (!members.TryGetValue(key, out member))
			{
				foreach (MemberInfo candidate in objectType.GetMember(memberName))
				{
					if (candidate is T)
					{
						member = candidate;
						break;
					}
				}
				members.Add(key, member);
			}

			return member as T;
		}
	}
}
