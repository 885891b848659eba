/*
 * Three plot choices numbered 0 to 2: current tab, all layout tabs, all model views.
 */
namespace Mirilix.Tab
{
	public enum WhatToPlotEnum
	{
		CURRENT_TAB = 0,
		ALL_LAYOUT_TABS = 1,
		ALL_MODEL_VIEWS = 2
	}
}
