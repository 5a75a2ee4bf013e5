using System;
using System.Collections;
using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Core;
using com.lordazo.DRAROLOR.CES.Model;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.DRAROLOR.Utils.String;

namespace com.lordazo.DRAROLOR.CES.Managers
{
	/// <summary>
	/// Keeps one component list per component type, each with a slot for every entity index up to
	/// MaxEntitiesCount, and builds components from their serialized form.
	/// </summary>
	public class ComponentsManager
	{
		private static readonly Type[] defaultComponents = new Type[] { typeof(GameObjectComponent), typeof(EntityComponent) };

		private EntityWorld entityWorld;
		private Dictionary<Type, IEventedList> componentsMaps = new Dictionary<Type, IEventedList>();

		/// <summary>
		/// Every entity has these components, whatever its data lists.
		/// </summary>
		public static IEnumerable<Type> DefaultComponents
		{
			get { return defaultComponents; }
		}

		public ComponentsManager(EntityWorld pEntityWorld)
		{
			entityWorld = pEntityWorld;
			MaxEntitiesCount = EntityWorld.MAX_ENTITIES_COUNT;

			foreach (Type type in defaultComponents)
			{
				AddComponentType(type);
			}
		}

		/// <summary>
		/// The number of slots in every component list.
		/// </summary>
		public int MaxEntitiesCount { get; private set; }

		/// <summary>
		/// The list for T, or null when no entity has used T yet.
		/// </summary>
		public EventedList<T> GetComponentsMapByType<T>()
		{
			return GetComponentsMapByType(typeof(T)) as EventedList<T>;
		}

		public IEventedList GetComponentsMapByType(Type componentType)
		{
			IEventedList map;
			componentsMaps.TryGetValue(componentType, out map);
			return map;
		}

		/// <summary>
		/// With create, a missing list is made first, so the answer is then always true.
		/// </summary>
		public bool HasComponentsMapByType(Type componentType, bool create = false)
		{
			if (componentsMaps.ContainsKey(componentType))
			{
				return true;
			}

			if (create)
			{
				AddComponentType(componentType);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Makes the list for a component type, with an empty slot per entity, and gives the type
		/// its bit.
		/// </summary>
		public void AddComponentType(Type componentType)
		{
			if (componentsMaps.ContainsKey(componentType))
			{
				return;
			}

			ComponentsBitManager.GetBitMaskFor(componentType);

			IEventedList map = (IEventedList)Activator.CreateInstance(typeof(EventedList<>).MakeGenericType(componentType));
			object empty = componentType.IsValueType ? Activator.CreateInstance(componentType) : null;
			for (int i = 0; i < MaxEntitiesCount; i++)
			{
				map.Add(empty);
			}

			componentsMaps.Add(componentType, map);
		}

		/// <summary>
		/// Grows every list to newSize slots; it never shrinks them.
		/// </summary>
		public void Resize(int newSize)
		{
			foreach (KeyValuePair<Type, IEventedList> pair in componentsMaps)
			{
				object empty = pair.Key.IsValueType ? Activator.CreateInstance(pair.Key) : null;
				for (int i = pair.Value.Count; i < newSize; i++)
				{
					pair.Value.Add(empty);
				}
			}

			if (newSize > MaxEntitiesCount)
			{
				MaxEntitiesCount = newSize;
			}
		}

		public void InitializeComponentsFromEntity(EntitySL entitySL)
		{
			if (entitySL.components == null)
			{
				return;
			}

			foreach (ComponentSL componentSL in entitySL.components)
			{
				AddComponentType(StringUtils.GetTypeByName(componentSL.name));
			}
		}

		public void InitializeComponentsFromEntities(EntitiesSL entitiesSL)
		{
			InitializeComponentsFromEntitiesArray(entitiesSL.entities);
		}

		public void InitializeComponentsFromEntitiesArray(EntitySL[] entities)
		{
			foreach (EntitySL entitySL in entities)
			{
				InitializeComponentsFromEntity(entitySL);
			}
		}

		/// <summary>
		/// A new component with no data: it gets the entity's GameObject and its defaults.
		/// </summary>
		public object CreateComponent(Type componentType, GameObjectComponent gameObjectComponent, int entityIndex)
		{
			object component = Activator.CreateInstance(componentType);
			return SetupComponent(component, gameObjectComponent, entityIndex);
		}

		/// <summary>
		/// Builds a component from its serialized form on top of existing (a new instance when
		/// existing is null): the parameters are written into its fields, then it gets the
		/// entity's GameObject, its parameter groups and finally its defaults.
		/// </summary>
		public static object CreateComponentFromSL(ComponentSL componentSL, Type componentType, GameObjectComponent gameObjectComponent, int entityIndex, object existing)
		{
			object component = existing ?? Activator.CreateInstance(componentType);

			if (componentSL.parameters != null)
			{
				foreach (ParameterValueSL parameter in componentSL.parameters)
				{
					ParameterValueSL.SetObjectParameters(componentType, component, parameter);
				}
			}

			IParamGroupComponent paramGroupComponent = component as IParamGroupComponent;
			if (paramGroupComponent != null)
			{
				paramGroupComponent.SetupParamGroups(componentSL.paramGroups ?? new ParametersGroupSL[0]);
			}

			return SetupComponent(component, gameObjectComponent, entityIndex);
		}

		private static object SetupComponent(object component, GameObjectComponent gameObjectComponent, int entityIndex)
		{
			IGameObjectComponent gameObjectOwner = component as IGameObjectComponent;
			if (gameObjectOwner != null)
			{
				gameObjectOwner.GameObject = gameObjectComponent.gameObject;
			}

			IDefaultValueComponent defaultValueComponent = component as IDefaultValueComponent;
			if (defaultValueComponent != null)
			{
				defaultValueComponent.ApplyDefault(entityIndex);
			}

			return component;
		}

		/// <summary>
		/// The lists are written directly by the systems, so there is nothing left to flush at the
		/// end of the frame.
		/// </summary>
		public void LateUpdate()
		{
		}
	}
}
