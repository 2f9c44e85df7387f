public static class GlobalDefine {
	//separators of the data tables: fields and rows
	public const char Data_Little_Symbol = ',';
	public const char Data_Line_Symbol = '\n';

	//device level: -1 low, 0 middle, 1 high; above 0 every effect is on
	public static int PhoneLevel = 0;

	//sets the device-dependent values: this device runs every effect
	public static void property(){
		PhoneLevel = 1;
	}
}
