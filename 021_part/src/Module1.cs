/*
 * Helpers for two growable arrays, each stored as three 32-bit words: the first element, one past
 * the last element, and the end of reserved storage. One array holds 104-byte NextVerify records
 * and the other holds 148-byte YYUserInfo records. Size, spare room and growth are computed as
 * byte differences between these words divided by the element size. Appending through cxm may call
 * cyv before constructing at the end word, and tear-down destroys each element before freeing the
 * block and zeroing the words. The file ends with SHA1 state reset and bit-count bookkeeping.
 */
using System.Runtime.InteropServices;
using std;
using udbauth;

internal partial class Module1
{
	/// <summary>
	/// Appends a copy of _Val as a new 104-byte record at the end word, then moves the end word
	/// forward by 104. _Val may point into this same array. That case is handled separately so the
	/// source can still be found after storage changes.
	/// </summary>
	internal static unsafe void cxm(qj* _Dest, NextVerify* _Val)
	{
		int last = *(int*)((byte*)_Dest + 4);
		NextVerify* slot;
		bool inside;
		// True only when _Val lies in [first, last), meaning it is one of this array's own
		// elements.
		if (_Val < (NextVerify*)last && !((NextVerify*)(*(int*)_Dest) > _Val))
		{
			inside = true;
		}
		else
		{
			inside = false;
		}
		if (inside)
		{
			// The position is saved as an element index rather than a pointer. For example, _Val
			// at first+208 gives index 2.
			long index = ((byte*)_Val - (byte*)(*(int*)_Dest)) / 104;
			// When last equals the reserved end there is no room, so cyv is called with a count of
			// 1 before the end word is read again.
			if (last == *(int*)((byte*)_Dest + 8))
			{
				cyv(_Dest, 1u);
			}
			slot = (NextVerify*)(*(int*)((byte*)_Dest + 4));
			// Rebuilds the source from the possibly new first word and the saved index. For index
			// 2 this is first+208 in the current block.
			NextVerify* source = (NextVerify*)((byte*)(*(int*)_Dest) + index * 104);
			NextVerify* target = slot;
			try
			{
				if (slot != null)
				{
					cuc(slot, source);
				}
			}
			catch
			{
				// If the copy throws, the end word is never advanced. The array keeps its old size
				// and the exception is rethrown.
				delete((void*)target, (void*)slot);
				throw;
			}
			*(int*)((byte*)_Dest + 4) = *(int*)((byte*)_Dest + 4) + 104;
			return;
		}
		// Same capacity check as above. Here _Val lies outside the array, so its pointer stays
		// usable after cyv.
		if (last == *(int*)((byte*)_Dest + 8))
		{
			cyv(_Dest, 1u);
		}
		slot = (NextVerify*)(*(int*)((byte*)_Dest + 4));
		NextVerify* placed = slot;
		try
		{
			if (slot != null)
			{
				cuc(slot, _Val);
			}
		}
		catch
		{
			delete((void*)placed, (void*)slot);
			throw;
		}
		*(int*)((byte*)_Dest + 4) = *(int*)((byte*)_Dest + 4) + 104;
	}

	/// <summary>
	/// Element count is (last - first) / 104. For example, 312 bytes of used storage gives 3.
	/// </summary>
	internal static unsafe uint cxn(qj* _Dest)
	{
		return (uint)((*(int*)((byte*)_Dest + 4) - *(int*)_Dest) / 104);
	}

	/// <summary>
	/// Writes the end word into _Tmp, giving an iterator one past the last element.
	/// </summary>
	internal static unsafe qi* cxo(qj* _Left, qi* _Tmp)
	{
		*(int*)_Tmp = *(int*)((byte*)_Left + 4);
		return _Tmp;
	}

	/// <summary>
	/// Writes the first word into _Tmp, giving an iterator to the first element.
	/// </summary>
	internal static unsafe qi* cxp(qj* _Left, qi* _Tmp)
	{
		*(int*)_Tmp = *(int*)_Left;
		return _Tmp;
	}

	internal static unsafe void cxq(qj* _This)
	{
		cyu(_This);
	}

	/// <summary>
	/// Sets all three words to zero, giving an empty array with no storage.
	/// </summary>
	internal static unsafe qj* cxr(qj* _This)
	{
		*(int*)_This = 0;
		*(int*)((byte*)_This + 4) = 0;
		*(int*)((byte*)_This + 8) = 0;
		return _This;
	}

	/// <summary>
	/// Passes a count of 1 and the character _Ch on to ayr.
	/// </summary>
	internal static unsafe cl* atv(cl* _Left, sbyte _Ch)
	{
		return ayr(_Left, 1u, _Ch);
	}

	/// <summary>
	/// Runs cxu on the object. If bit 0 of __flags is set, it also frees the object's 160 bytes,
	/// then returns the same pointer.
	/// </summary>
	internal static unsafe void* cxs(RefreshPicEvent* This, uint __flags)
	{
		cxu(This);
		if ((__flags & 1u) != 0u)
		{
			delete((void*)This, 160u);
		}
		return (void*)This;
	}

	/// <summary>
	/// Runs cxv on the object. If bit 0 of __flags is set, it also frees the object's 416 bytes.
	/// </summary>
	internal static unsafe void* cxt(LoginEvent* This, uint __flags)
	{
		cxv(This);
		if ((__flags & 1u) != 0u)
		{
			delete((void*)This, 416u);
		}
		return (void*)This;
	}

	internal static unsafe NextVerify* cxw(NextVerify* _Val)
	{
		return _Val;
	}

	internal static unsafe RefreshPicEvent* cxx(qd* _List)
	{
		return (RefreshPicEvent*)(*(int*)_List);
	}

	/// <summary>
	/// Returns the address of the reserved-end word at offset 8.
	/// </summary>
	internal static unsafe YYUserInfo** cxy(ql* _This)
	{
		return (YYUserInfo**)((byte*)_This + 8);
	}

	internal static unsafe YYUserInfo** cxz(ql* _This)
	{
		// Returns the address of the end word at offset 4.
		return (YYUserInfo**)((byte*)_This + 4);
	}

	internal static unsafe YYUserInfo** dlt(ql* _This)
	{
		return (YYUserInfo**)((byte*)_This + 4);
	}

	internal static unsafe YYUserInfo** cya(ql* _This)
	{
		// Returns the address of the first word at offset 0.
		return (YYUserInfo**)_This;
	}

	internal static unsafe YYUserInfo** dlu(ql* _This)
	{
		return (YYUserInfo**)_This;
	}

	internal static unsafe qm* cyb(ql* _This)
	{
		return (qm*)_This;
	}

	internal static unsafe void cyc(ql* _This)
	{
	}

	/// <summary>
	/// Zeroes first, last and reserved end so the YYUserInfo array starts empty.
	/// </summary>
	internal static unsafe ql* cyd(ql* _This)
	{
		*(int*)_This = 0;
		*(int*)((byte*)_This + 4) = 0;
		*(int*)((byte*)_This + 8) = 0;
		return _This;
	}

	internal static unsafe void cye(qg* _This, YYUserInfo* _First, YYUserInfo* _Last)
	{
	}

	/// <summary>
	/// Destroys each YYUserInfo from first to last in 148-byte steps, then releases the whole
	/// reserved block. It does nothing when first is zero, so calling it on an already cleared
	/// array is harmless.
	/// </summary>
	internal static unsafe void cyf(qg* _This)
	{
		uint first = (uint)(*(int*)_This);
		if (first != 0u)
		{
			YYUserInfo* end = (YYUserInfo*)(*(int*)((byte*)_This + 4));
			YYUserInfo* item = (YYUserInfo*)first;
			if (item != end)
			{
				do
				{
					cvn(item);
					item = (YYUserInfo*)((byte*)item + 148);
				}
				while (item != end);
			}
			first = (uint)(*(int*)_This);
			// The count passed to amt is the reserved capacity, (end - first) / 148, not the live
			// size.
			amt((void*)first, (uint)((*(int*)((byte*)_This + 8) - (int)first) / 148), 148u);
			*(int*)_This = 0;
			*(int*)((byte*)_This + 4) = 0;
			*(int*)((byte*)_This + 8) = 0;
		}
	}

	/// <summary>
	/// True when _Ptr lies in the half-open range [first, last). A pointer equal to last gives
	/// false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool cyh(qg* _This, YYUserInfo* _Ptr)
	{
		int result;
		if (!(_Ptr >= (YYUserInfo*)(*(int*)((byte*)_This + 4))) && !((YYUserInfo*)(*(int*)_This) > _Ptr))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return (byte)result != 0;
	}

	/// <summary>
	/// Runs cvn on each element in [_First, _Last) but frees no memory. An empty range does
	/// nothing.
	/// </summary>
	internal static unsafe void cyi(qg* _This, YYUserInfo* _First, YYUserInfo* _Last)
	{
		YYUserInfo* item = _First;
		while (item != _Last)
		{
			cvn(item);
			item = (YYUserInfo*)((byte*)item + 148);
		}
	}

	internal static unsafe void cyj(qh* d, qh* A_0)
	{
	}

	internal static unsafe NextVerify* cyk(qi* _Tmp)
	{
		return (NextVerify*)(*(int*)_Tmp);
	}

	/// <summary>
	/// Stores the raw element pointer as the iterator's only word. _Pvector is not used.
	/// </summary>
	internal static unsafe qi* cyl(qi* _Tmp, NextVerify* _Parg, _Container_base0* _Pvector)
	{
		*(int*)_Tmp = (int)_Parg;
		return _Tmp;
	}

	/// <summary>
	/// Accessors for the NextVerify array's reserved-end, end and first words at offsets 8, 4 and
	/// 0.
	/// </summary>
	internal static unsafe NextVerify** cym(qo* _This)
	{
		return (NextVerify**)((byte*)_This + 8);
	}

	internal static unsafe NextVerify** cyn(qo* _This)
	{
		return (NextVerify**)((byte*)_This + 4);
	}

	internal static unsafe NextVerify** dlx(qo* _This)
	{
		return (NextVerify**)((byte*)_This + 4);
	}

	internal static unsafe NextVerify** cyo(qo* _This)
	{
		return (NextVerify**)_This;
	}

	internal static unsafe NextVerify** dly(qo* _This)
	{
		return (NextVerify**)_This;
	}

	internal static unsafe qp* cyp(qo* _This)
	{
		return (std.qp*)_This;
	}

	internal static unsafe qq* cyq(qo* _This)
	{
		return (std.qq*)_This;
	}

	internal static unsafe void cyr(qo* _This)
	{
	}

	/// <summary>
	/// Zeroes the three words of the NextVerify array, giving an empty array.
	/// </summary>
	internal static unsafe qo* cys(qo* _This)
	{
		*(int*)_This = 0;
		*(int*)((byte*)_This + 4) = 0;
		*(int*)((byte*)_This + 8) = 0;
		return _This;
	}

	internal static unsafe void cyt(qj* _This, NextVerify* _First, NextVerify* _Last)
	{
	}

	/// <summary>
	/// Destroys each 104-byte NextVerify with cun, then frees the block using its full capacity
	/// count and zeroes all three words. A zero first word skips everything.
	/// </summary>
	internal static unsafe void cyu(qj* _This)
	{
		uint first = (uint)(*(int*)_This);
		if (first != 0u)
		{
			NextVerify* end = (NextVerify*)(*(int*)((byte*)_This + 4));
			NextVerify* item = (NextVerify*)first;
			if (item != end)
			{
				do
				{
					cun(item);
					item = (NextVerify*)((byte*)item + 104);
				}
				while (item != end);
			}
			first = (uint)(*(int*)_This);
			amt((void*)first, (uint)((*(int*)((byte*)_This + 8) - (int)first) / 104), 104u);
			*(int*)_This = 0;
			*(int*)((byte*)_This + 4) = 0;
			*(int*)((byte*)_This + 8) = 0;
		}
	}

	/// <summary>
	/// Reports whether _Ptr is inside [first, last) of the NextVerify array.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool cyw(qj* _This, NextVerify* _Ptr)
	{
		int result;
		if (!(_Ptr >= (NextVerify*)(*(int*)((byte*)_This + 4))) && !((NextVerify*)(*(int*)_This) > _Ptr))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return (byte)result != 0;
	}

	/// <summary>
	/// Destroys each NextVerify in [_First, _Last) in 104-byte steps without freeing storage.
	/// </summary>
	internal static unsafe void cyx(qj* _This, NextVerify* _First, NextVerify* _Last)
	{
		NextVerify* item = _First;
		while (item != _Last)
		{
			cun(item);
			item = (NextVerify*)((byte*)item + 104);
		}
	}

	internal static unsafe std.qm* cyy(std.qs* _This)
	{
		return (std.qm*)_This;
	}

	/// <summary>
	/// Frees storage for _Count YYUserInfo records of 148 bytes each, without running destructors.
	/// </summary>
	internal static unsafe void cyz(qm* _This, YYUserInfo* _Ptr, uint _Count)
	{
		amt(_Ptr, _Count, 148u);
	}

	internal static unsafe std.qt* cza(ql* _This)
	{
		return (std.qt*)_This;
	}

	internal static unsafe std.qt* dmc(ql* param_0)
	{
		return (std.qt*)param_0;
	}

	/// <summary>
	/// Proposes a new capacity of capacity plus half of it, or _Count if that is larger. For
	/// capacity 10 this gives 15, so a request of 12 returns 15 and a request of 20 returns 20.
	/// </summary>
	internal static unsafe uint czd(qg* _This, uint _Count)
	{
		uint capacity = (uint)((*(int*)((byte*)_This + 8) - *(int*)_This) / 148);
		uint half = capacity >> 1;
		uint grown;
		// Written as a subtraction so the check cannot wrap. When capacity plus half would pass
		// the 29020049 limit, the growth is dropped to 0 and the result is _Count.
		if (29020049u - half < capacity)
		{
			grown = 0u;
		}
		else
		{
			grown = half + capacity;
		}
		uint result;
		if (grown >= _Count)
		{
			result = grown;
		}
		else
		{
			result = _Count;
		}
		return result;
	}

	/// <summary>
	/// Limit on the element count: 4294967295 / 148, rounded down.
	/// </summary>
	internal static unsafe uint cze(qg* _This)
	{
		return 29020049u;
	}

	/// <summary>
	/// Spare slots are (end - last) / 148, the number of records that fit without growing.
	/// </summary>
	internal static unsafe uint czf(qg* _This)
	{
		return (uint)((*(int*)((byte*)_This + 8) - *(int*)((byte*)_This + 4)) / 148);
	}

	internal static unsafe std.qp* czg(std.qu* _This)
	{
		return (std.qp*)_This;
	}

	internal static unsafe std.qq* czh(std.qu* _This)
	{
		return (std.qq*)_This;
	}

	internal static unsafe NextVerify* czi(qh* _Tmp)
	{
		return (NextVerify*)(*(int*)_Tmp);
	}

	internal static unsafe qh* czj(qh* _Tmp, NextVerify* _Parg, _Container_base0* _Pvector)
	{
		*(int*)_Tmp = (int)_Parg;
		return _Tmp;
	}

	internal static unsafe void czk(qq* _Al, NextVerify* _Ptr, uint _Count)
	{
		amt(_Ptr, _Count, 104u);
	}

	internal static unsafe qp* dlz(qo* _This)
	{
		return (std.qp*)_This;
	}

	/// <summary>
	/// Same growth rule for the 104-byte array. The limit is 41297762, which is 4294967295 / 104
	/// rounded down.
	/// </summary>
	internal static unsafe uint czn(qj* _This, uint _Count)
	{
		uint capacity = (uint)((*(int*)((byte*)_This + 8) - *(int*)_This) / 104);
		uint half = capacity >> 1;
		uint grown;
		if (41297762u - half < capacity)
		{
			grown = 0u;
		}
		else
		{
			grown = half + capacity;
		}
		uint result;
		if (grown >= _Count)
		{
			result = grown;
		}
		else
		{
			result = _Count;
		}
		return result;
	}

	internal static unsafe uint czo(qj* _This)
	{
		return 41297762u;
	}

	/// <summary>
	/// Spare NextVerify slots are (end - last) / 104.
	/// </summary>
	internal static unsafe uint czp(qj* _This)
	{
		return (uint)((*(int*)((byte*)_This + 8) - *(int*)((byte*)_This + 4)) / 104);
	}

	internal static unsafe std.qt* czq(std.qs* _This)
	{
		return (std.qt*)_This;
	}

	internal static unsafe std.qt* dmf(std.qs* param_0)
	{
		return (std.qt*)param_0;
	}

	internal static unsafe uint czr(qm* _Al, std._Nil _Arg)
	{
		return 29020049u;
	}

	/// <summary>
	/// Allocates room for _Count records of 148 bytes through ams.
	/// </summary>
	internal static unsafe YYUserInfo* czs(qm* _Al, uint _Count)
	{
		return (YYUserInfo*)ams(_Count, 148u, true);
	}

	internal static unsafe YYUserInfo** dls(ql* _This)
	{
		return (YYUserInfo**)((byte*)_This + 8);
	}

	internal static unsafe qm* dlv(ql* _This)
	{
		return (qm*)_This;
	}

	/// <summary>
	/// Capacity in elements, (end - first) / 148, as opposed to the count of live elements.
	/// </summary>
	internal static unsafe uint czt(qg* _Al)
	{
		return (uint)((*(int*)((byte*)_Al + 8) - *(int*)_Al) / 148);
	}

	internal static unsafe void czu(qv* _This, YYUserInfo* _Ptr, uint _Count)
	{
		amt(_Ptr, _Count, 148u);
	}

	internal static unsafe std.qp* dmd(std.qu* param_0)
	{
		return (std.qp*)param_0;
	}

	internal static unsafe uint czv(qq* _Al, std._Nil _Arg)
	{
		return 41297762u;
	}

	/// <summary>
	/// Allocates room for _Count records of 104 bytes through ams.
	/// </summary>
	internal static unsafe NextVerify* czw(qq* _Al, uint _Count)
	{
		return (NextVerify*)ams(_Count, 104u, true);
	}

	internal static unsafe NextVerify** dlw(qo* _This)
	{
		return (NextVerify**)((byte*)_This + 8);
	}

	internal static unsafe qq* dma(qo* _This)
	{
		return (std.qq*)_This;
	}

	/// <summary>
	/// NextVerify capacity in elements, (end - first) / 104.
	/// </summary>
	internal static unsafe uint czx(qj* _Al)
	{
		return (uint)((*(int*)((byte*)_Al + 8) - *(int*)_Al) / 104);
	}

	internal static unsafe void czy(qw* _This, NextVerify* _Ptr, uint _Count)
	{
		amt(_Ptr, _Count, 104u);
	}

	internal static unsafe std.qm* dmb(std.qs* param_0)
	{
		return (std.qm*)param_0;
	}

	internal static unsafe uint czz(qv* _Al)
	{
		return 29020049u;
	}

	internal static unsafe YYUserInfo* daa(qv* _Al, uint _Count)
	{
		return (YYUserInfo*)ams(_Count, 148u, true);
	}

	internal static unsafe std.qq* dme(std.qu* param_0)
	{
		return (std.qq*)param_0;
	}

	internal static unsafe uint dab(qw* _Al)
	{
		return 41297762u;
	}

	internal static unsafe NextVerify* dac(qw* _Al, uint _Count)
	{
		return (NextVerify*)ams(_Count, 104u, true);
	}

	internal static unsafe uint dad(qv* _This)
	{
		return 29020049u;
	}

	internal static unsafe uint dae(qw* _This)
	{
		return 41297762u;
	}

	/// <summary>
	/// True when atj returns 0 for the two strings.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool cff(cl* _Left, cl* _Right)
	{
		return (byte)((atj(_Left, _Right) == 0) ? 1 : 0) != 0;
	}

	/// <summary>
	/// Result is the inverse of cff's test: true when atj is nonzero.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool daf(cl* _Left, sbyte* _Right)
	{
		bool result;
		if ((byte)((atj(_Left, _Right) == 0) ? 1 : 0) == 0)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	internal static unsafe YYUserInfo* dag(YYUserInfo* _Val)
	{
		return _Val;
	}

	internal static unsafe YYUserInfo* dah(YYUserInfo* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Copy-constructs a YYUserInfo at _Ptr from _Val with cvk. A null _Ptr is skipped, and if cvk
	/// throws the exception is rethrown.
	/// </summary>
	internal static unsafe void dai(qm* d, YYUserInfo* _Ptr, YYUserInfo* _Val)
	{
		YYUserInfo* target = _Ptr;
		try
		{
			if (_Ptr != null)
			{
				cvk(_Ptr, _Val);
			}
		}
		catch
		{
			delete((void*)target, (void*)_Ptr);
			throw;
		}
	}

	internal static unsafe void daj(qm* d, YYUserInfo* _Ptr, YYUserInfo* _Val)
	{
		YYUserInfo* target = _Ptr;
		try
		{
			if (_Ptr != null)
			{
				cvk(_Ptr, _Val);
			}
		}
		catch
		{
			delete((void*)target, (void*)_Ptr);
			throw;
		}
	}

	internal static unsafe NextVerify* dak(NextVerify* _Val)
	{
		return _Val;
	}

	internal static unsafe NextVerify* dal(NextVerify* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Copy-constructs a NextVerify at _Ptr from _Val with cuc. Null is skipped, and exceptions
	/// pass through.
	/// </summary>
	internal static unsafe void dam(qq* d, NextVerify* _Ptr, NextVerify* _Val)
	{
		NextVerify* target = _Ptr;
		try
		{
			if (_Ptr != null)
			{
				cuc(_Ptr, _Val);
			}
		}
		catch
		{
			delete((void*)target, (void*)_Ptr);
			throw;
		}
	}

	internal static unsafe void dan(qq* d, NextVerify* _Ptr, NextVerify* _Val)
	{
		NextVerify* target = _Ptr;
		try
		{
			if (_Ptr != null)
			{
				cuc(_Ptr, _Val);
			}
		}
		catch
		{
			delete((void*)target, (void*)_Ptr);
			throw;
		}
	}

	internal static unsafe NextVerify* dao(NextVerify* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Zeroes the three words regardless of param_1.
	/// </summary>
	internal static unsafe qs* dap(qs* _This, _Zero_then_variadic_args_t param_1)
	{
		*(int*)_This = 0;
		*(int*)((byte*)_This + 4) = 0;
		*(int*)((byte*)_This + 8) = 0;
		return _This;
	}

	/// <summary>
	/// Destroys each YYUserInfo in [_First, _Last). _Al is not used.
	/// </summary>
	internal static unsafe void daq(YYUserInfo* _First, YYUserInfo* _Last, qm* _Al)
	{
		while (_First != _Last)
		{
			cvn(_First);
			_First = (YYUserInfo*)((byte*)_First + 148);
		}
	}

	internal static unsafe qu* dar(qu* _This, _Zero_then_variadic_args_t param_1)
	{
		*(int*)_This = 0;
		*(int*)((byte*)_This + 4) = 0;
		*(int*)((byte*)_This + 8) = 0;
		return _This;
	}

	/// <summary>
	/// Destroys each NextVerify in [_First, _Last). _Al is not used.
	/// </summary>
	internal static unsafe void das(NextVerify* _First, NextVerify* _Last, qq* _Al)
	{
		while (_First != _Last)
		{
			cun(_First);
			_First = (NextVerify*)((byte*)_First + 104);
		}
	}

	/// <summary>
	/// Forwards to dbl, passing this array's address as the qm argument.
	/// </summary>
	internal static unsafe YYUserInfo* dat(qg* _This, YYUserInfo* _First, YYUserInfo* _Last, YYUserInfo* _Ptr)
	{
		return dbl(_First, _Last, _Ptr, (qm*)_This);
	}

	/// <summary>
	/// Forwards to dbm, passing this array's address as the qq argument.
	/// </summary>
	internal static unsafe NextVerify* dau(qj* _This, NextVerify* _First, NextVerify* _Last, NextVerify* _Ptr)
	{
		return dbm(_First, _Last, _Ptr, (qq*)_This);
	}

	internal static unsafe qt* dav(qt* _This)
	{
		*(int*)_This = 0;
		*(int*)((byte*)_This + 4) = 0;
		*(int*)((byte*)_This + 8) = 0;
		return _This;
	}

	internal static unsafe qm* daw(qm* _Right)
	{
		return _Right;
	}

	internal static unsafe qp* dax(qp* _This)
	{
		*(int*)_This = 0;
		*(int*)((byte*)_This + 4) = 0;
		*(int*)((byte*)_This + 8) = 0;
		return _This;
	}

	internal static unsafe qq* day(qq* _Right)
	{
		return _Right;
	}

	internal static unsafe qv* daz(qv* _Right)
	{
		return _Right;
	}

	internal static unsafe qw* dba(qw* _Right)
	{
		return _Right;
	}

	internal static unsafe YYUserInfo* dbb(YYUserInfo* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void dbc(qv* _Al, YYUserInfo* _Ptr, YYUserInfo* _Val)
	{
		YYUserInfo* target = _Ptr;
		try
		{
			if (_Ptr != null)
			{
				cvk(_Ptr, _Val);
			}
		}
		catch
		{
			delete((void*)target, (void*)_Ptr);
			throw;
		}
	}

	internal static unsafe YYUserInfo* dbd(YYUserInfo* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void dbe(qv* _Al, YYUserInfo* _Ptr, YYUserInfo* _Val)
	{
		YYUserInfo* target = _Ptr;
		try
		{
			if (_Ptr != null)
			{
				cvk(_Ptr, _Val);
			}
		}
		catch
		{
			delete((void*)target, (void*)_Ptr);
			throw;
		}
	}

	internal static unsafe NextVerify* dbf(NextVerify* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void dbg(qw* _Al, NextVerify* _Ptr, NextVerify* _Val)
	{
		NextVerify* target = _Ptr;
		try
		{
			if (_Ptr != null)
			{
				cuc(_Ptr, _Val);
			}
		}
		catch
		{
			delete((void*)target, (void*)_Ptr);
			throw;
		}
	}

	internal static unsafe NextVerify* dbh(NextVerify* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void dbi(qw* _Al, NextVerify* _Ptr, NextVerify* _Val)
	{
		NextVerify* target = _Ptr;
		try
		{
			if (_Ptr != null)
			{
				cuc(_Ptr, _Val);
			}
		}
		catch
		{
			delete((void*)target, (void*)_Ptr);
			throw;
		}
	}

	/// <summary>
	/// Same as daq. The _Al and _Tag arguments are ignored.
	/// </summary>
	internal static unsafe void dbj(YYUserInfo* _First, YYUserInfo* _Last, qm* _Al, bl _Tag)
	{
		while (_First != _Last)
		{
			cvn(_First);
			_First = (YYUserInfo*)((byte*)_First + 148);
		}
	}

	internal static unsafe void dbk(NextVerify* _First, NextVerify* _Last, qq* _Al, bl _Tag)
	{
		while (_First != _Last)
		{
			cun(_First);
			_First = (NextVerify*)((byte*)_First + 104);
		}
	}

	internal static unsafe void dbn(qv* _Al, YYUserInfo* _Ptr, YYUserInfo* _Val)
	{
		YYUserInfo* target = _Ptr;
		try
		{
			if (_Ptr != null)
			{
				cvk(_Ptr, _Val);
			}
		}
		catch
		{
			delete((void*)target, (void*)_Ptr);
			throw;
		}
	}

	internal static unsafe void dbo(qv* _Al, YYUserInfo* _Ptr, YYUserInfo* _Val)
	{
		YYUserInfo* target = _Ptr;
		try
		{
			if (_Ptr != null)
			{
				cvk(_Ptr, _Val);
			}
		}
		catch
		{
			delete((void*)target, (void*)_Ptr);
			throw;
		}
	}

	internal static unsafe void dbp(qw* _Al, NextVerify* _Ptr, NextVerify* _Val)
	{
		NextVerify* target = _Ptr;
		try
		{
			if (_Ptr != null)
			{
				cuc(_Ptr, _Val);
			}
		}
		catch
		{
			delete((void*)target, (void*)_Ptr);
			throw;
		}
	}

	internal static unsafe void dbq(qw* _Al, NextVerify* _Ptr, NextVerify* _Val)
	{
		NextVerify* target = _Ptr;
		try
		{
			if (_Ptr != null)
			{
				cuc(_Ptr, _Val);
			}
		}
		catch
		{
			delete((void*)target, (void*)_Ptr);
			throw;
		}
	}

	/// <summary>
	/// Destroys one YYUserInfo in place and frees no memory.
	/// </summary>
	internal static unsafe void dbr(qm* _Al, YYUserInfo* _Ptr)
	{
		cvn(_Ptr);
	}

	internal static unsafe void dbs(qq* _Al, NextVerify* _Ptr)
	{
		cun(_Ptr);
	}

	internal static unsafe YYUserInfo* dbt(YYUserInfo* _Src)
	{
		return _Src;
	}

	/// <summary>
	/// Stores _Src as a 32-bit value into the slot at _Dest and returns that slot.
	/// </summary>
	internal static unsafe YYUserInfo** dbv(YYUserInfo** _Dest, YYUserInfo* _Src)
	{
		*(int*)_Dest = (int)_Src;
		return _Dest;
	}

	internal static unsafe NextVerify* dbw(NextVerify* _Src)
	{
		return _Src;
	}

	internal static unsafe NextVerify** dby(NextVerify** _Dest, NextVerify* _Src)
	{
		*(int*)_Dest = (int)_Src;
		return _Dest;
	}

	internal static unsafe void dbz(qv* _Al, YYUserInfo* _Ptr)
	{
		cvn(_Ptr);
	}

	internal static unsafe void dca(qw* _Al, NextVerify* _Ptr)
	{
		cun(_Ptr);
	}

	internal static unsafe YYUserInfo* dcf(YYUserInfo* _Arg)
	{
		return _Arg;
	}

	internal static unsafe NextVerify* dcg(NextVerify* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void dch(qv* _Al, YYUserInfo* _Ptr)
	{
		cvn(_Ptr);
	}

	internal static unsafe void dci(qw* _Al, NextVerify* _Ptr)
	{
		cun(_Ptr);
	}

	/// <summary>
	/// Constructs at _Ptr with dmg when _Ptr is non-null. Unlike dai, it has no catch block.
	/// </summary>
	internal static unsafe void dcj(qm* _Al, YYUserInfo* _Ptr, YYUserInfo* _Val)
	{
		if (_Ptr != null)
		{
			dmg(_Ptr, _Val);
		}
	}

	internal static unsafe void dck(qq* _Al, NextVerify* _Ptr, NextVerify* _Val)
	{
		if (_Ptr != null)
		{
			dmh(_Ptr, _Val);
		}
	}

	/// <summary>
	/// Runs cvn. If bit 0 of __flags is set, it also frees the object's 148 bytes.
	/// </summary>
	internal static unsafe void* dcl(YYUserInfo* _This, uint __flags)
	{
		cvn(_This);
		if ((__flags & 1u) != 0u)
		{
			delete((void*)_This, 148u);
		}
		return (void*)_This;
	}

	/// <summary>
	/// Runs cun. If bit 0 of __flags is set, it also frees the object's 104 bytes.
	/// </summary>
	internal static unsafe void* dcm(NextVerify* _This, uint __flags)
	{
		cun(_This);
		if ((__flags & 1u) != 0u)
		{
			delete((void*)_This, 104u);
		}
		return (void*)_This;
	}

	internal static unsafe YYUserInfo* dcn(YYUserInfo* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void dco(qv* _Al, YYUserInfo* _Ptr, YYUserInfo* _Val)
	{
		if (_Ptr != null)
		{
			dmg(_Ptr, _Val);
		}
	}

	internal static unsafe NextVerify* dcp(NextVerify* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void dcq(qw* _Al, NextVerify* _Ptr, NextVerify* _Val)
	{
		if (_Ptr != null)
		{
			dmh(_Ptr, _Val);
		}
	}

	internal static unsafe void dcr(qv* _Al, YYUserInfo* _Ptr, YYUserInfo* _Val)
	{
		if (_Ptr != null)
		{
			dmg(_Ptr, _Val);
		}
	}

	internal static unsafe void dcs(qw* _Al, NextVerify* _Ptr, NextVerify* _Val)
	{
		if (_Ptr != null)
		{
			dmh(_Ptr, _Val);
		}
	}

	/// <summary>
	/// Resets the hash state. It zeroes the two-word bit count at offsets 24 and 28 and the word at
	/// 96, then loads the five standard SHA-1 initial values at offsets 4 to 20.
	/// </summary>
	internal static unsafe void dcw(SHA1* _This)
	{
		*(int*)((byte*)_This + 24) = 0;
		*(int*)((byte*)_This + 28) = 0;
		*(int*)((byte*)_This + 96) = 0;
		*(int*)((byte*)_This + 4) = 1732584193;
		*(int*)((byte*)_This + 8) = -271733879;
		*(int*)((byte*)_This + 12) = -1732584194;
		*(int*)((byte*)_This + 16) = 271733878;
		*(int*)((byte*)_This + 20) = -1009589776;
	}

	/// <summary>
	/// Records nDealDataLen at offset 96 and adds nDealDataLen × 8 to a 64-bit bit count. The low
	/// word is at 24 and the high word at 28.
	/// </summary>
	internal static unsafe void dcy(SHA1* _This, int nDealDataLen)
	{
		*(int*)((byte*)_This + 96) = nDealDataLen;
		*(int*)((byte*)_This + 24) = *(int*)((byte*)_This + 24) + (nDealDataLen << 3);
		// An unsigned wrap of the low word shows up as a result smaller than the amount added. For
		// example, low 0xFFFFFFF8 plus 8 gives 0, and 0 < 8 carries 1 into the high word.
		if ((uint)(*(int*)((byte*)_This + 24)) < (uint)(nDealDataLen << 3))
		{
			*(int*)((byte*)_This + 28) = *(int*)((byte*)_This + 28) + 1;
		}
		*(int*)((byte*)_This + 28) = *(int*)((byte*)_This + 28) + (int)((uint)nDealDataLen >> 29);
	}
}
