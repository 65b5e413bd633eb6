<?xml version="1.0"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
	<xsl:output method="html" />
	<xsl:param name="searchterm" />
	<xsl:template match="/">
		<xsl:for-each select="files/file">
			<p>
				<xsl:value-of select="index" />.
				<a href="HTMLHandler.axd?url={vpath}&amp;searchterm={$searchterm}">
					<xsl:value-of select="doctitle" />
					<xsl:if test="doctitle = ''"><xsl:value-of select="filename" /></xsl:if>
				</a>
				<br />
				<xsl:value-of select="characterization" />
			</p>
		</xsl:for-each>
	</xsl:template>
</xsl:stylesheet>
