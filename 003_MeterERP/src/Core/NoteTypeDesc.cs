/*
 * Maps each NoteType value to a fixed Chinese display label through a plain switch with one
 * constant per listed member. A new NoteType member needs its own constant and case here, or its
 * label comes out empty.
 */
namespace MeterERP.Core
{
	public static class NoteTypeDesc
	{
		const string NORMAL_TXT = "正常";
		const string TROUBLE_TXT = "故障";
		const string REPAIR_TXT = "返修";
		const string SCRAP_TXT = "报废";
		const string TRAMSFER_RANGE_TXT = "迁移量程";
		const string OTHER_TXT = "其他";
		const string DELETE_TXT = "删除";
		const string BE_ASSEMBLY_TXT = "组装";
		const string SELF_CHECK_TXT = "自检";

		public static string GetNoteTypeDesc(NoteType type)
		{
			switch (type)
			{
				case NoteType.Normal:
					return NORMAL_TXT;
				case NoteType.Other:
					return OTHER_TXT;
				case NoteType.Repair:
					return REPAIR_TXT;
				case NoteType.Scrap:
					return SCRAP_TXT;
				case NoteType.TransferRange:
					return TRAMSFER_RANGE_TXT;
				case NoteType.Trouble:
					return TROUBLE_TXT;
				case NoteType.Delete:
					return DELETE_TXT;
				case NoteType.BeAssembly:
					return BE_ASSEMBLY_TXT;
				case NoteType.SelfCheck:
					return SELF_CHECK_TXT;
				// Any value not listed, such as an integer cast to NoteType, returns an empty
				// string instead of throwing.
				default:
					return string.Empty;
			}
		}
	}
}
