// using 으로만 열리는 namespace
namespace PublicEnum {}
namespace DataStruct {}
namespace JsonData {}
namespace CoconutHide {}
namespace GameResource {}
