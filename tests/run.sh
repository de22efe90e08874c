#!/usr/bin/env bash
# Plays the start in a scratch folder, for its settings file.
cd "$(dirname "$0")/.." && root=$PWD
dotnet build src -v q >/dev/null || exit 1
cd "$(mktemp -d)"
pass=0 fail=0
play() { out=$(printf "$2" | dotnet run --no-build --project "$root/stubs" -- "$1"); }
check() { for p in "${@:2}"; do grep -qE -- "$p" <<<"$out" && pass=$((pass+1)) || { echo "FAIL $1: $p"; fail=$((fail+1)); }; done; }
new='^FecalSludge: Nutrition 0.3, FoodPoisonChanceFixedHuman 0.2$'

# Drawn twice, so the stats must be updated in place, not stacked.
play "$root" '0.3\n0.2\n-30\n\n'
check sliders "$new" '^EatShit: -30$'
# Started without the window, the saved values still reach the defs.
play "$root" ''
check load "$new" '^EatShit: -30$'
play "$root" '\n\n\nreset\n'
check load ': 0.30$' ': 20 ?%$' '）: -30$'
check reset ': 0.05$' '^FecalSludge: Nutrition 0.05, FoodPoisonChanceFixedHuman 0.5$' '^EatShit: -15$'

# A def without the stats, a saved file without two keys, and a mood typed above 0.
mkdir -p mod/Defs && ln -s "$root/Assemblies" mod/Assemblies
sed /statBases/d "$root/Defs/FecalSludge.xml" >mod/Defs/FecalSludge.xml
echo '<Settings><Nutrition>0.3</Nutrition></Settings>' >FecalSludgeSettings.xml
play mod '\n\n5\n\n'
check branches '^FecalSludge: Nutrition 0.3, FoodPoisonChanceFixedHuman 0.5$' '^EatShit: 0$'
echo "$pass passed, $fail failed"
[ $fail = 0 ]
