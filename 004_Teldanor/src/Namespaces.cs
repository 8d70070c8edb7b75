// Namespaces that older parts of the app still import. Nothing is used from them: the parser is
// Teldanor.Tools.NMEA, the transponder library Teldanor.AIS and its types Teldanor.AIS.Types.

namespace AisParserDLL { }
namespace AisTransponderModule { }
namespace AisDataTypes { }
namespace Aniktos { }
namespace XMapTools { }
namespace ChartDll.stlx.com.chart { }
namespace ChartDll.stlx.com.geo { }
namespace ChartDll.stlx.com.place { }
namespace ChartDll.stlx.com.utils { }
namespace ChartDll.stlx.com.@event { }
namespace Teldanor.Mobile.MobileCommon { }
namespace Teldanor.Mobile.MobilePresentationLayer { }
namespace Teldanor.Mobile.MobileNav.Region_DB_Code { }
namespace Teldanor.Mobile.Common.MobileNav { }
namespace Teldanor.MobileNav.Purchases { }
