/*
 * Describes one factor of a compound unit as a node in a singly linked list through next, with its
 * group, type, exponent, mul or div operator, name, symbol and base value. The constructor fixes
 * expoRange from the group and type, and Clone copies the chain from this node onward.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Alravio {
	public class Unit {
		public Unit next = null;
		public UnitType type;
		public UnitGroup group;
		public int exponent;
		public int expoRange;	// for map expoRange (negative exponents) 
								//from exponent (of 1 in token) to index of symbolString[] and List names
		public OpId operatorId;					//OpId.mul or OpId.div
		public string name = "";
		public string symbol = "";
		public double baseValue;        //base unit value


		public Unit(UnitType t, UnitGroup g) {
			type = t;
			group = g;
			InitRange();
		}
		
		
		/// <summary>
		/// Length gives Acres and Hectares 2, the Litre and gallon types 4 and other types 7; Time
		/// gives 3; Weight, Temperature, Pressure and Energie give 1; any other group keeps the
		/// default 0.
		/// </summary>
		void InitRange() {
			switch (group) {
			case UnitGroup.Length:
				switch (type) {
				case UnitType.Acres:
				case UnitType.Hectares:
					expoRange = 2;
					break;
				case UnitType.Litre:
				case UnitType.ImperialGallon:
				case UnitType.USLiquidGallon:
				case UnitType.USDryGallon:
					expoRange = 4;
					break;
				default:
					expoRange = 7;
					break;
				}
				break;
			case UnitGroup.Time:
				expoRange = 3;
				break;
			case UnitGroup.Weight:
			case UnitGroup.Temperature:
			case UnitGroup.Pressure:
			case UnitGroup.Energie:
				expoRange = 1;
				break;			

			}
		}

		/// <summary>
		/// Copies this node's fields and recursively clones the rest of the chain, so the copy
		/// shares no Unit nodes with the original.
		/// </summary>
		public Unit Clone() {
			Unit newUnit = new Unit(type, group);
			newUnit.exponent = exponent;
			newUnit.name = name;
			newUnit.symbol = symbol;
			newUnit.expoRange = expoRange;
			newUnit.operatorId = operatorId;
			newUnit.baseValue = baseValue;
			if (next != null) {
				newUnit.next = next.Clone();
			}
			return newUnit;
		}

	}
}
