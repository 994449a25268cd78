/*
 * Value is a serializable big-number struct that stores a number as a mantissa, coreValue, times
 * ten to the power coreExponent, and keeps the exponent a multiple of three so it can be shown
 * with a suffix looked up by thousands group. The value setter is the normalizer: arithmetic
 * methods put a raw result into the fields and then run it through the setter. The setter uses a
 * static step counter that is shared by every instance, which bounds its loops. The comparison,
 * arithmetic and conversion operators all work on these two fields.
 */
using UnityEngine;
using System;
using TMPro;
using Alrenix.Baseball;

namespace Alrenix.Baseball
{
	[Serializable]
	public struct Value
	{
		/// <summary>
		/// This counter is static, so all Values share one count. Each loop resets it with _safety
		/// before it starts and stops once the count reaches 100.
		/// </summary>
		static int _safety = 0;
		static int safety
		{
			get
			{
				return _safety;
			}
			set
			{
				_safety = value;
				if(_safety >= 100)
				{
					Debug.LogError("Safety triggered!");
				}
			}
		}

		public double coreValue;
		public long coreExponent;

		public double value
		{
			get
			{
				Regenerate();
				return coreValue;
			}
			set
			{
				coreValue = value;
				_safety = 0;
				// Normalizing with coreValue 12345 and exponent 0 gives 12.345 with exponent 3. A
				// value of 0.5 with exponent 3 gives 500 with exponent 0. The later loops move the
				// exponent onto a multiple of three and raise any negative exponent to zero by
				// dividing the mantissa.
				while(coreValue > 1000 && safety < 100)
				{
					coreValue /= 1000;
					coreExponent+= 3;
					safety++;
				}
				while(coreValue < 1 && coreExponent >= 3 && safety < 100)
				{
					coreValue *= 1000;
					coreExponent-= 3;
					safety++;
				}
				while(coreExponent %3 != 0 && safety < 100)
				{
					coreValue *= 10;
					coreExponent--;
					safety++;
				}
				while(coreExponent < 0 && safety < 100)
				{
					coreValue/= 10;
					coreExponent++;
					safety++;
				}
			}
		}

		public string ValueString
		{
			get {
				if(coreExponent == 0)
				{
					return coreValue.ToString("N0");
				}
				if(coreExponent == 3)
				{
					// With exponent 3, a mantissa of 12.345 is shown as the whole number 12,345
					// and gets no suffix.
					return (coreValue * 1000f).ToString("N0");
				}
				// The suffix table is indexed by thousands group, so exponent 6 reads entry 2.
				return StringOperationUtil.OptimizedStringOperation.i+ coreValue.ToString("N3")+ Exponent.Exponents[coreExponent/3].abbr;
			}
		}

		public string ValueStringDecimal
		{
			get
			{
				// Only small plain numbers get two decimals, so 12.5 with exponent 0 shows as
				// "12.50".
				if(coreValue < 100 && coreExponent == 0)
				{
					return coreValue.ToString("F2");
				}
				return ValueString;
			}
		}

		public void Regenerate()
		{
			_safety = 0;
			// Lowers the exponent to a multiple of three by scaling the mantissa. For example, 2
			// with exponent 4 becomes 20 with exponent 3.
			while(coreExponent % 3 != 0)
			{
				coreValue *= 10;
				coreExponent--;
				safety++;
			}
		}

		public void SetValue(Value v)
		{
			coreExponent = v.coreExponent;
			coreValue = v.coreValue;
			Regenerate ();
		}

		public void AddValue(Value v)
		{
			long expA = coreExponent;
			long expB = v.coreExponent;
			double valA = coreValue;
			double valB = v.coreValue;
			// Swapping the operands puts the larger exponent in A. Then A's mantissa is scaled up
			// until both share the smaller exponent.
			if(expA < expB)
			{
				long tempExp = expB;
				expB = expA;
				expA = tempExp;
				double tempVal = valB;
				valB = valA;
				valA = tempVal;
			}

			if(expA > expB)
			{
				_safety = 0;
				do
				{
					expA--;
					valA*= 10;
					safety++;
				}
				while(expA > expB && safety < 100);
				coreExponent = expA;
				// For example, 2e3 + 500e0 aligns to 2000 + 500 at exponent 0, and the setter then
				// normalizes that to 2.5e3.
				value = valA + valB;
			}
			else
			{
				value = valA + valB;
			}
		
			_safety = 0;
			while(coreExponent % 3 != 0 && safety < 100)
			{
				coreValue *= 10;
				coreExponent--;
				safety++;
			}
		}

		public void SubtractValue(Value v)
		{
			long expA = coreExponent;
			long expB = v.coreExponent;
			double valA = coreValue;
			double valB = v.coreValue;
			long diff = expB - expA;
			// Rescales only the subtrahend onto this value's exponent. For example, 3e3 − 500e0
			// turns the 500 into 0.5 at exponent 3, which leaves 2.5e3.
			if(diff < 0)
			{
				_safety = 0;
				while(expB < expA && safety < 100)
				{
					expB++;
					valB/= 10;
					safety++;
				}
			}
			else if(diff > 0)
			{
				_safety = 0;
				while(expB > expA && safety < 100)
				{
					expB--;
					valB*= 10;
					safety++;
				}
			}
			coreValue = valA - valB;
			// The getter runs Regenerate, and the setter then renormalizes the raw result.
			value = value;
		}

		public void MultiplyValue(Value v)
		{
			coreValue = coreValue * v.coreValue;
			coreExponent += v.coreExponent;
			value = value;
		}

		public void DivideValue(Value v)
		{
			// A zero divisor leaves the mantissa and exponent unchanged, and the value is only
			// renormalized.
			if(v.coreValue != 0)
			{
				coreValue = coreValue/v.coreValue;
				coreExponent -= v.coreExponent;
			}
			value = value;
		}

		public static bool operator ==(Value a, Value b)
		{
			return a.coreValue == b.coreValue && a.coreExponent == b.coreExponent;
		}

		public static bool operator !=(Value a, Value b)
		{
			return a.coreValue != b.coreValue || a.coreExponent != b.coreExponent;
		}

		public static bool operator >(Value a, Value b)
		{
			long expA = a.coreExponent;
			long expB = b.coreExponent;
			double valA = a.coreValue;
			double valB = b.coreValue;

			// When the exponents differ, each mantissa is reduced below 10 and its exponent raised
			// to match, so the exponents can be compared first. For example, 5e3 against 900e0
			// becomes 5e3 against 9e2, and a is larger because 3 > 2.
			if(expA != expB)
			{
				_safety = 0;
				while(valA >= 10 && safety < 100)
				{
					valA /= 10;
					expA++;
					safety++;
				}
				_safety = 0;
				while(valB >= 10 && safety < 100)
				{
					valB /= 10;
					expB++;
					safety++;
				}
			}
			else
			{
				return valA > valB;
			}
			if(expA != expB)
			{
				return expA > expB;
			}
			return valA > valB;
		}

		public static bool operator <(Value a, Value b)
		{
			long expA = a.coreExponent;
			long expB = b.coreExponent;
			double valA = a.coreValue;
			double valB = b.coreValue;

			if(expA != expB)
			{
				_safety = 0;
				while(valA >= 10 && safety < 100)
				{
					valA /= 10;
					expA++;
					safety++;
				}
				_safety = 0;
				while(valB >= 10 && safety < 100)
				{
					valB /= 10;
					expB++;
					safety++;
				}
			}
			else
			{
				return valA < valB;
			}
			if(expA != expB)
			{
				return expA < expB;
			}
			return valA < valB;
		}

		public static bool operator <=(Value a, Value b)
		{
			return (a < b || a == b);
		}

		public static bool operator >=(Value a, Value b)
		{
			return (a > b || a == b);
		}

		public static Value operator +(Value a, Value b)
		{
			// Value is a struct, so a is a copy. Modifying it leaves the caller's operand
			// unchanged.
			a.AddValue(b);
			return a;
		}

		public static Value operator -(Value a, Value b)
		{
			a.SubtractValue(b);
			return a;
		}

		public static Value operator *(Value a, Value b)
		{
			a.MultiplyValue(b);
			return a;
		}

		public static Value operator /(Value a, Value b)
		{
			a.DivideValue(b);
			return a;
		}

		public static implicit operator Value(double x)
		{
			Value v = new Value();
			v.value = x;
			return v;
		}

		public override bool Equals(object obj)
		{
			return base.Equals (obj);
		}

		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}

		public float ToFloat()
		{
			// Converts by multiplying the mantissa by ten to the power of the exponent.
			return ((float)coreValue) * Mathf.Pow(10,(float)coreExponent);
		}

		public int ToInt()
		{
			return (int)(coreValue * Math.Pow(10,(double)coreExponent));
		}

		public long ToLong()
		{
			return (long)(coreValue * Math.Pow(10,(float)coreExponent));
		}
	}
}
