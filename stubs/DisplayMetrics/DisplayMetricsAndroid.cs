// Stands in for the DisplayMetricsAndroid plug-in (screen size from Android's DisplayMetrics): a phone-sized screen.
public static class DisplayMetricsAndroid
{
	public static float Inches = 4.7f;
}
