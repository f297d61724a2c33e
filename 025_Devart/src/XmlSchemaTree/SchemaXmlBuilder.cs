/*
 * Builds the XML text of one schema by reading components from a database-backed writer and a
 * shared cache, arranging them into a tree of SchemaNode objects and serializing that tree.
 * BuildSchemaXml reads lazily on its first call. ReadSchema places pending components under the
 * root or under their scoping node over up to ten passes. LinkComponents then indexes the tree and
 * attaches owners, facet lists, type references and compositor kinds from the placement maps, and
 * ResolveBaseTypes annotates base-type references and may insert sequence groups. The read result,
 * the tree, the external list and the writer are instance state, so later calls reuse the first
 * result even when given a different schema id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using XmlSchemaModel;
using SchemaCore;
using SchemaAttributes;
using ModelGroups;
using WildcardNodes;
using DepthTracking;
using ElementDeclarations;
using CodePoints;
using ParticleOccurrence;
using FacetRestriction;
using ComponentKeys;
using SchemaTree;
using SchemaWriters;
using Xml.SchemaCache;
using ReferenceNaming;
using SchemaWriting;

namespace XmlSchemaTree
{
	internal sealed class SchemaXmlBuilder
	{
		private readonly SchemaCacheReader cacheReader;
		private readonly CodePointPair namespaceKey;
		/// <summary>
		/// Null until the first BuildSchemaXml call. After that it holds the ReadSchema outcome, so
		/// the read runs once per instance.
		/// </summary>
		private bool? readSucceeded;
		/// <summary>
		/// Created only when the writer has pending elements. If it stays null, BuildSchemaXml
		/// returns an empty string.
		/// </summary>
		private SchemaNode root;
		/// <summary>
		/// Components that TryPlaceComponent keeps out of the tree. CollectComponents indexes them
		/// together with the root, and FindComponent searches them after the tree.
		/// </summary>
		private List<SchemaComponent> externalComponents;
		/// <summary>
		/// Assigned by ReadSchema. CountLevels dereferences it, so CountLevels needs a prior
		/// BuildSchemaXml call.
		/// </summary>
		private DatabaseSchemaWriter writer;

		public string BuildSchemaXml(int schemaId)
		{
			if(readSucceeded == null)
			{
				readSucceeded = ReadSchema(schemaId);
			}
			if(!readSucceeded.Value)
			{
				// A failed placement is reported through this fixed text, not through an
				// exception.
				return "Error while xml schema reading!";
			}
			if(root == null)
			{
				return string.Empty;
			}
			StringBuilder sb = new StringBuilder();
			DepthTrackingXmlWriter sw = new DepthTrackingXmlWriter(sb);
			root.WriteTo(sw);
			sw.Close();
			return sb.ToString();
		}

		public SchemaXmlBuilder(SchemaCacheReader cacheReader, CodePointPair namespaceKey)
		{
			this.cacheReader = cacheReader;
			this.namespaceKey = namespaceKey;
		}

		/// <summary>
		/// Returns the writer's next prefix index.
		/// </summary>
		public int CountLevels()
		{
			return writer.GetNextPrefixIndex();
		}

		/// <summary>
		/// Every cached element first gets one reference clone per writer placement that places it.
		/// Then pending components are tried in up to ten passes. Those for which TryPlaceComponent
		/// returns false stay for the next pass, and any still left after the last pass make the
		/// read fail.
		/// </summary>
		private bool ReadSchema(int schemaId)
		{
			writer = new DatabaseSchemaWriter(namespaceKey, cacheReader, schemaId);
			if(writer.GetElements().Count > 0)
			{
				IList<SchemaComponent> cachedElements = cacheReader.Cache().GetElements();
				IList<SchemaComponent> pendingElements = writer.GetElements();
				SchemaRoot schemaRoot = null;
				externalComponents = new List<SchemaComponent>();
				if(pendingElements.Count > 0)
				{
					schemaRoot = new SchemaRoot(writer);
					root = new SchemaNode(null, schemaRoot);
					// Registers the schema's own namespace key and the pair (1, 1) with the writer
					// before any component is placed.
					writer.AddNamespace(namespaceKey, false);
					writer.AddNamespace(new CodePointPair(1, 1), false);
					foreach (SchemaComponent cachedElement in cachedElements)
					{
						AddPlacedCopies(cachedElement, pendingElements);
					}
					// TryPlaceComponent may append clones to pendingElements. The while condition
					// rereads Count, so those clones are tried in the same pass.
					for(int pass = 0; pass < 10 && pendingElements.Count > 0; pass++)
					{
						int index = 0;
						// The index advances only when a component stays pending, because RemoveAt
						// shifts the next item into the current slot. Example: for [A, B, C] where
						// only B fails, A is removed (B moves to 0), B is kept (index 1), and C is
						// removed, leaving [B].
						while(index < pendingElements.Count)
						{
							if(TryPlaceComponent(pendingElements[index], pendingElements))
							{
								pendingElements.RemoveAt(index);
							}
							else
							{
								index++;
							}
						}
					}
					if(pendingElements.Count > 0)
					{
						return false;
					}
				}
				// Linking needs the finished tree, and ResolveBaseTypes needs the links and
				// FindComponent. Sorting runs last so that it sees inserted groups.
				LinkComponents();
				ResolveBaseTypes(root);
				root.SortChildren();
			}
			return true;
		}

		/// <summary>
		/// Works on children first. hasGroup is true when the node is not a complex type, has no
		/// children, or has a GroupSchema among its direct children. A sequence group is inserted
		/// only for complex types with derivation 'X' or 'R' that lack one.
		/// </summary>
		private void ResolveBaseTypes(SchemaNode node)
		{
			SchemaTypeComponent type = node.GetComponent() as SchemaTypeComponent;
			bool hasGroup = type == null || !type.IsComplexType() || node.GetChildren().Count == 0;
			foreach (SchemaNode child in node.GetChildren())
			{
				hasGroup = hasGroup || child.GetComponent() is GroupSchema;
				ResolveBaseTypes(child);
			}

			bool isExtension = false;
			bool isDerived = type != null && type.IsComplexType();
			if (isDerived)
			{
				isExtension = type.GetDerivation() == 'X';
				isDerived = isExtension || type.GetDerivation() == 'R';
			}
			bool needsGroup = !hasGroup && isDerived;

			// Base ids above 65535 are searched in the built tree and the external list. Other
			// nonzero ids are matched against cache elements, and the first match wins. A base id
			// of zero leaves the node untouched.
			int baseId = node.GetComponent().GetBaseComponentId();
			if (baseId > 65535)
			{
				SchemaComponent baseComponent = FindComponent(baseId);
				if (baseComponent != null)
				{
					node.GetComponent().SetAnnotation(new ReferenceNameResolver(baseComponent, writer));
					if (needsGroup && node.GetComponent().IsExtendedId() && (!isExtension || node.RequiresWrapper()))
					{
						node.InsertChild(new SchemaNode(node, GroupSchema.CreateSequence(writer)));
					}
				}
			}
			else if (baseId != 0)
			{
				foreach (SchemaComponent cached in cacheReader.Cache().GetElements())
				{
					if (cached.GetComponentId() != baseId)
					{
						continue;
					}
					node.GetComponent().SetAnnotation(new ReferenceNameResolver(cached, writer));
					// Unlike the tree branch, this branch also requires that no wrapper is needed
					// or that the first child has an id.
					if (needsGroup && node.GetComponent().IsExtendedId()
						&& (!node.RequiresWrapper() || node.FirstChildHasId())
						&& (!isExtension || node.RequiresWrapper()))
					{
						node.InsertChild(new SchemaNode(node, GroupSchema.CreateSequence(writer)));
					}
					break;
				}
			}
		}

		/// <summary>
		/// Argument order matters: the dictionaries go to CollectComponents as elements, groups,
		/// attributes and wildcards. Cache placements are linked before writer placements, and
		/// compositor kinds are applied last.
		/// </summary>
		private void LinkComponents()
		{
			var hasUpdateStatementVDeltaHistory = new Dictionary<int, List<ElementSchema>>();
			var hasUpdateStatementFilegroupTailDeltaHistory = new Dictionary<int, List<WildcardElement>>();
			var hasDeleteStatementVCksSevensHistory = new Dictionary<int, List<XmlAttributeSchema>>();
			var hasDeleteStatementLCIShiftHistory = new Dictionary<int, List<GroupSchema>>();
			EntryIndex outDependentPages = new EntryIndex();
			CollectComponents(root, hasUpdateStatementVDeltaHistory, hasDeleteStatementLCIShiftHistory, hasDeleteStatementVCksSevensHistory, hasUpdateStatementFilegroupTailDeltaHistory, outDependentPages);

			EntryIndex nonDependentPages = CollectCachedTypes();
			
			Dictionary<int, List<FacetRestriction2>> eventsValues = writer.GetComponents();
			Dictionary<int, List<FacetRestriction2>> allEventsValues = cacheReader.Cache().GetComponents();

			List<FacetRestriction2> eventValues;
			// For each type id, a facet list from the cache is used before one from the writer.
			// Types found in neither keep their attributes.
			foreach (SchemaTypeComponent page in outDependentPages)
			{
				if (!allEventsValues.TryGetValue(page.GetComponentId(), out eventValues))
				{
					if (!eventsValues.TryGetValue(page.GetComponentId(), out eventValues))
						continue;
				}

				page.SetAttributes(eventValues);
			}

			foreach (List<ElementPlacement> sharedPages in cacheReader.Cache().GetComponentPlacements().Values)
			{
				// Only the first placement of each cache list is linked, and cached types are
				// excluded from it.
				ElementPlacement eachSharedPage = sharedPages[0];
				ProcessSharedPage(false, eachSharedPage, hasDeleteStatementVCksSevensHistory, outDependentPages, nonDependentPages, hasDeleteStatementLCIShiftHistory, hasUpdateStatementVDeltaHistory, hasUpdateStatementFilegroupTailDeltaHistory);
			}

			foreach (List<ElementPlacement> sharedPages in writer.GetComponentPlacements().Values)
			{
				foreach (ElementPlacement eachSharedPage in sharedPages)
				{
					ProcessSharedPage(true, eachSharedPage, hasDeleteStatementVCksSevensHistory, outDependentPages, nonDependentPages, hasDeleteStatementLCIShiftHistory, hasUpdateStatementVDeltaHistory, hasUpdateStatementFilegroupTailDeltaHistory);
				}
			}
			
			foreach (int key in hasDeleteStatementLCIShiftHistory.Keys)
			{
				List<GroupSchema> list;
				char value;
				// The cache's compositor char is checked before the writer's. Every group
				// collected under that id receives it as Kind.
				if (cacheReader.Cache().GetCompositors().TryGetValue(key, out value) || writer.GetCompositors().TryGetValue(key, out value))
				{
					if (hasDeleteStatementLCIShiftHistory.TryGetValue(key, out list))
					{
						foreach (GroupSchema element in list)
						{
							element.Kind = value;
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets the owner on each wildcard indexed under the placed id whose serial number equals
		/// the placement id.
		/// </summary>
		private void LinkWildcards(ElementPlacement placement, IDictionary<int, List<WildcardElement>> wildcards)
		{
			List<WildcardElement> list;
			if (wildcards.TryGetValue(placement.PlacedXmlComponentId, out list))
			{
				foreach (WildcardElement element in list)
				{
					if (element.GetSerialNumber() == placement.PlacementId)
					{
						element.SetOwner(placement);
					}
				}
			}
		}

		/// <summary>
		/// Requires both the scoping id to equal the owner id and the serial number to equal the
		/// placement id. Each matched element's namespace is registered with the flag false.
		/// </summary>
		private void LinkElements(ElementPlacement placement, IDictionary<int, List<ElementSchema>> elements)
		{
			List<ElementSchema> list;
			if (elements.TryGetValue(placement.PlacedXmlComponentId, out list))
			{
				foreach (ElementSchema element in list)
				{
					if (element.GetScopingComponentId() == placement.XmlComponentId && element.GetSerialNumber() == placement.PlacementId)
					{
						element.SetOwner(placement);
						writer.AddNamespace(element.GetNamespaceKey(), false);
					}
				}
			}
		}

		/// <summary>
		/// If the owner id is itself a type in the index, the placed type becomes a member of it.
		/// Otherwise the placed type becomes the declaration of elements with the owner's id. The
		/// serial check is made on placedType, so either every such element receives it or none
		/// does.
		/// </summary>
		private void LinkElementTypes(ElementPlacement placement, EntryIndex types, IDictionary<int, List<ElementSchema>> elements)
		{
			SchemaTypeComponent placedType;
			if (types.TryGetItem(placement.PlacedXmlComponentId, out placedType))
			{
				SchemaTypeComponent ownerType;
				if (types.TryGetItem(placement.XmlComponentId, out ownerType))
				{
					ownerType.AddMemberComponent(placedType);
				}
				else
				{
					List<ElementSchema> ownerElements;
					if (elements.TryGetValue(placement.XmlComponentId, out ownerElements))
					{
						foreach (ElementSchema ownerElement in ownerElements)
						{
							if (placedType.GetSerialNumber() == placement.PlacementId)
							{
								ownerElement.Declaration = placedType;
								writer.AddNamespace(placedType.GetNamespaceKey(), false);
							}
						}
					}
				}
			}
		}

		private void LinkMemberTypes(ElementPlacement placement, EntryIndex currentTypes, EntryIndex cachedTypes)
		{
			SchemaTypeComponent ownerType;
			// Both lookups prefer types from the current tree over cached ones.
			if (currentTypes.TryGetItem(placement.XmlComponentId, out ownerType) || cachedTypes.TryGetItem(placement.XmlComponentId, out ownerType))
			{
				SchemaTypeComponent memberType;
				if (currentTypes.TryGetItem(placement.PlacedXmlComponentId, out memberType) || cachedTypes.TryGetItem(placement.PlacedXmlComponentId, out memberType))
				{
					ownerType.AddMemberComponent(memberType);
					writer.AddNamespace(ownerType.GetNamespaceKey(), false);
					writer.AddNamespace(memberType.GetNamespaceKey(), false);
				}
			}
		}

		/// <summary>
		/// Links one placement in this order: attributes keyed by the owner id get a reference to
		/// the placed type, attributes keyed by the placed id get their owner, and groups get their
		/// owner. Type links come next, then elements and wildcards. Cached types take part only
		/// when includeCachedTypes is true.
		/// </summary>
		private void ProcessSharedPage(bool includeCachedTypes, ElementPlacement placement, IDictionary<int, List<XmlAttributeSchema>> attributes, EntryIndex currentTypes, EntryIndex cachedTypes, IDictionary<int, List<GroupSchema>> groups, IDictionary<int, List<ElementSchema>> elements, IDictionary<int, List<WildcardElement>> wildcards)
		{
			List<XmlAttributeSchema> attributeList;
			if (attributes.TryGetValue(placement.XmlComponentId, out attributeList))
			{
				SchemaTypeComponent placedType;
				if (currentTypes.TryGetItem(placement.PlacedXmlComponentId, out placedType) || cachedTypes.TryGetItem(placement.PlacedXmlComponentId, out placedType))
				{
					foreach (XmlAttributeSchema element in attributeList)
					{
						if (placedType.GetSerialNumber() == placement.PlacementId)
						{
							element.SetAnnotation(new ReferenceNameResolver(placedType, writer));
							// The flag true is passed here, as TryPlaceComponent does for
							// attributes, unlike element and group registrations.
							writer.AddNamespace(element.GetNamespaceKey(), true);
						}
					}
				}
			}
			if (attributes.TryGetValue(placement.PlacedXmlComponentId, out attributeList))
			{
				foreach (XmlAttributeSchema element in attributeList)
				{
					if (element.GetScopingComponentId() == placement.XmlComponentId && element.GetSerialNumber() == placement.PlacementId)
					{
						element.SetOwner(placement);
					}
				}
			}
			List<GroupSchema> groupList;
			if (groups.TryGetValue(placement.PlacedXmlComponentId, out groupList))
			{
				foreach (GroupSchema element in groupList)
				{
					// Groups are matched on scoping id only, with no serial-number check.
					if (element.GetScopingComponentId() == placement.XmlComponentId)
					{
						element.SetOwner(placement);
						writer.AddNamespace(element.GetNamespaceKey(), false);
					}
				}
			}
			if (includeCachedTypes)
			{
				LinkMemberTypes(placement, currentTypes, cachedTypes);
				LinkElementTypes(placement, cachedTypes, elements);
			}
			LinkElementTypes(placement, currentTypes, elements);
			LinkElements(placement, elements);
			LinkWildcards(placement, wildcards);
		}

		/// <summary>
		/// Indexes the cache's types by component id. The Contains check keeps the first type per
		/// id, since KeyedCollection.Add throws on a duplicate key.
		/// </summary>
		private EntryIndex CollectCachedTypes()
		{
			EntryIndex outDependentPages = new EntryIndex();
			foreach (SchemaComponent component in cacheReader.Cache().GetElements())
			{
				if (component is SchemaTypeComponent && !outDependentPages.Contains(component.GetComponentId()))
				{
					outDependentPages.Add((SchemaTypeComponent)component);
				}
			}

			return outDependentPages;
		}

		/// <summary>
		/// Returns false without touching the index when the component is not a TComponent.
		/// Otherwise it appends the component to the list for its id, because clones share an id
		/// with their source.
		/// </summary>
		private bool TryAddToIndex<TComponent>(IDictionary<int, List<TComponent>> index, SchemaComponent component)
			where TComponent : SchemaComponent
		{
			if (!(component is TComponent))
			{
				return false;
			}

			List<TComponent> list;
			if (!index.TryGetValue(component.GetComponentId(), out list))
			{
				list = new List<TComponent>(1);
				index.Add(component.GetComponentId(), list);
			}
			list.Add((TComponent)component);
			return true;
		}

		/// <summary>
		/// Post-order walk, and the root also contributes the external components. Each non-null
		/// component is filed under the first kind it matches: element, wildcard, group, then
		/// attribute. Only a component matching none of these that is a type enters types, first
		/// one per id.
		/// </summary>
		private void CollectComponents(SchemaNode node, IDictionary<int, List<ElementSchema>> elements, IDictionary<int, List<GroupSchema>> groups, IDictionary<int, List<XmlAttributeSchema>> attributes, IDictionary<int, List<WildcardElement>> wildcards, EntryIndex types)
		{
			foreach (SchemaNode child in node.GetChildren())
			{
				CollectComponents(child, elements, groups, attributes, wildcards, types);
			}

			List<SchemaComponent> components = new List<SchemaComponent>(1);
			components.Add(node.GetComponent());
			if (node == root)
			{
				components.AddRange(externalComponents);
			}

			foreach (SchemaComponent component in components)
			{
				if (component != null && !TryAddToIndex(elements, component) && !TryAddToIndex(wildcards, component) && !TryAddToIndex(groups, component) && !TryAddToIndex(attributes, component) && component is SchemaTypeComponent && !types.Contains(component.GetComponentId()))
				{
					types.Add((SchemaTypeComponent)component);
				}
			}
		}

		private void AddPlacedCopies(SchemaComponent component, ICollection<SchemaComponent> pending)
		{
			foreach (List<ElementPlacement> sharedPages in writer.GetComponentPlacements().Values)
			{
				foreach(ElementPlacement page in sharedPages)
				{
					if (page.PlacedXmlComponentId == component.GetComponentId())
					{
						// The clone is scoped to the placement's owner, marked as a reference and
						// unprocessed, so a later pass places it under that owner. Only writer
						// placements are consulted here.
						SchemaComponent updatedDependentPageOrigin = (SchemaComponent)component.Clone();
						updatedDependentPageOrigin.SetScopingComponentId(page.XmlComponentId);
						updatedDependentPageOrigin.SetReference(true);
						updatedDependentPageOrigin.SetProcessed(false);

						pending.Add(updatedDependentPageOrigin);
					}
				}
			}
		}

		private void PlaceNode(SchemaNode parent, SchemaNode node)
		{
			List<ElementPlacement> sharedPages;
			ComponentPairKey key = new ComponentPairKey(parent, node);
			// Writer placements are checked before cache placements for this parent and child
			// pair. Placement ids are used as 1-based child slots.
			if (writer.GetComponentPlacements().TryGetValue(key, out sharedPages) || cacheReader.Cache().GetComponentPlacements().TryGetValue(key, out sharedPages))
			{
				for(int i = 0; i < sharedPages.Count; i++)
				{
					SchemaNode eachHeirarchyPageOrigin = node;
					// The first placement uses the node itself, and each further placement uses a
					// clone.
					if (i != 0)
					{
						eachHeirarchyPageOrigin = (SchemaNode)node.Clone();
					}
					int heirarchyId = sharedPages[i].PlacementId;
					eachHeirarchyPageOrigin.GetComponent().SetSerialNumber(heirarchyId);
					IList<SchemaNode> children = parent.GetChildren();
					if (heirarchyId <= children.Count)
					{
						children[heirarchyId - 1] = eachHeirarchyPageOrigin;
					}
					else
					{
						// Pads the gap with placeholder nodes of component id -1. Example: with
						// one existing child and placement id 4, two placeholders go to slots 1
						// and 2 and the node goes to slot 3. A placement id of 1 replaces slot 0.
						for (int j = children.Count; j < heirarchyId - 1; j++)
						{
							children.Add(new SchemaNode(null, new SchemaComponent(-1, writer)));
						}
						children.Add(eachHeirarchyPageOrigin);
					}
					eachHeirarchyPageOrigin.GetComponent().SetProcessed(true);
				}
			}
			else
			{
				parent.AddChild(node);
				node.GetComponent().SetProcessed(true);
			}
		}

		/// <summary>
		/// Depth-first and preorder, so the first match wins. Reference copies are skipped and
		/// never serve as parent or base.
		/// </summary>
		private SchemaNode FindNode(SchemaNode node, int componentId)
		{
			if(node.GetComponent().GetComponentId() == componentId && !node.GetComponent().IsReference())
			{
				return node;
			}
			foreach(SchemaNode child in node.GetChildren())
			{
				SchemaNode found = FindNode(child, componentId);
				if(found != null)
				{
					return found;
				}
			}
			return null;
		}

		private SchemaComponent FindComponent(int componentId)
		{
			SchemaNode found = FindNode(root, componentId);
			if(found != null)
			{
				return found.GetComponent();
			}
			foreach(SchemaComponent component in externalComponents)
			{
				if(component.GetComponentId() == componentId)
				{
					return component;
				}
			}
			return null;
		}

		/// <summary>
		/// A processed component returns true, so it leaves the pending list. A component whose
		/// namespace Start differs becomes a reference, and its namespace is registered.
		/// </summary>
		private bool TryPlaceComponent(SchemaComponent component, ICollection<SchemaComponent> pending)
		{
			if(component.IsProcessed())
			{
				return true;
			}
			if(component.GetNamespaceKey().Start != namespaceKey.Start)
			{
				component.SetReference(true);
				writer.AddNamespace(component.GetNamespaceKey(), component is XmlAttributeSchema);
			}
			// Unscoped non-type definitions first spawn reference clones for their placements.
			// Those with exactly the schema's namespace key go to the top level.
			if(component.IsUnscoped() && !(component is SchemaTypeComponent) && !component.IsReference())
			{
				AddPlacedCopies(component, pending);
				if(component.GetNamespaceKey() == namespaceKey)
				{
					PlaceNode(root, new SchemaNode(root, component));
					return true;
				}
			}
			if(component.GetNamespaceKey().End == namespaceKey.End || component.IsReference())
			{
				SchemaNode parent = root;
                // Scoping ids above 65535 select the matching tree node as parent. Other ids, or
                // ids not yet in the tree, fall back to the root.
                if (component.GetScopingComponentId() > 65535)
                {
                    parent = FindNode(root, component.GetScopingComponentId()) ?? root;
                }
				PlaceNode(parent, new SchemaNode(parent, component));
				return true;
			}
			// Components still unplaced with a different key are kept external. Only those equal
			// to the schema's key return false and stay pending.
			if(component.GetNamespaceKey() != namespaceKey)
			{
				externalComponents.Add(component);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Indexes types by component id. TryGetItem checks Dictionary for null because
		/// KeyedCollection creates its lookup dictionary only when items are added, so the property
		/// is null on an empty index.
		/// </summary>
		private class EntryIndex : KeyedCollection<int, SchemaTypeComponent>
		{
			protected override int GetKeyForItem(SchemaTypeComponent type)
			{
				return type.GetComponentId();
			}

			public bool TryGetItem(int componentId, out SchemaTypeComponent type)
			{
				type = null;
				return Dictionary != null && Dictionary.TryGetValue(componentId, out type);
			}
		}
	}
}
