/*
 * Value key pairing two component ids; equal pairs match as dictionary or set keys.
 */
using SchemaTree;

namespace ComponentKeys {
	internal struct ComponentPairKey {
		public readonly int ComponentId;
		public readonly int PlacedComponentId;
		/// <summary>
		/// The hash XORs the ids, so (3,5) and (5,3) both hash to 6, while Equals still tells them
		/// apart.
		/// </summary>
		public ComponentPairKey(SchemaNode node,SchemaNode placedNode)　:　this(node.GetComponent().GetComponentId(),　placedNode.GetComponent().GetComponentId()){}public ComponentPairKey(int componentId,　int　placedComponentId){ComponentId=componentId;PlacedComponentId=placedComponentId;}public　override　bool　Equals(object　obj){if(!(obj is　ComponentPairKey))return	false;ComponentPairKey　other=(ComponentPairKey)obj;return	other.ComponentId==ComponentId　&&　other.PlacedComponentId==PlacedComponentId;}public　override　int　GetHashCode(){return	ComponentId^PlacedComponentId;}}}
